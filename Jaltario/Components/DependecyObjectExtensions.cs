/*
 * Visual-tree helpers built on VisualTreeHelper: find the nearest ancestor of a type, step right
 * through siblings to the next visible TextBox, or search depth-first downward by type and
 * optional name. Each recurses and returns null when nothing matches.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Jaltario.Components
{
	public static class DependecyObjectExtensions
	{
		/// <summary>
		/// Finds the first ancestor of UIElement of the target type from the visual tree.
		/// </summary>
		/// <param name="origin">The origin.</param>
		public static T GetAncestor<T>(this DependencyObject origin) where T : class
		{
			// The origin itself is never tested; the search starts at its parent.
			var parent = VisualTreeHelper.GetParent(origin);

			if (parent == null)
				return null;

			var t = parent as T;

			if (t != null)
				return t;

			return GetAncestor<T>(parent);
		}

		public static TextBox GetNextSiblingInVisualTree(this DependencyObject origin)
		{
			var parent = VisualTreeHelper.GetParent(origin);
			if (parent == null)
				return null;
			// If origin is not found among the children, the index stays -1 and the scan starts at
			// child 0.
			var currentIndex = -1;
			var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (var i = 0; i < childrenCount; i++)
			{
				if (origin == VisualTreeHelper.GetChild(parent, i))
				{
					currentIndex = i;
					break;
				}
			}
			var nextIndex = currentIndex + 1;
			if (nextIndex >= childrenCount)
				return null;

			var result = VisualTreeHelper.GetChild(parent, nextIndex);
			
			var textbox = result as TextBox;
			if (textbox != null && textbox.Visibility == Visibility.Visible)
			{
				return textbox;
			}

			// Other siblings are skipped by recursing with the sibling as origin, and their
			// children are never searched. Example: from child 0 of [Label, collapsed TextBox,
			// TextBox], the calls move to 1, then to 2, which is returned.
			return GetNextSiblingInVisualTree(result);
		}

		public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
		{
			if (parent == null) return null;

			T foundChild = null;

			var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childrenCount; i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				// Non-T children are always searched into; a T child matches at once when no name
				// is given, otherwise only by Name.
				if ((child as T) == null)
				{
					foundChild = child.FindChild<T>(childName);

					if (foundChild != null)
					{
						break;
					}
				}
				else if (!string.IsNullOrEmpty(childName))
				{
					var frameworkElement = child as FrameworkElement;
					if (frameworkElement != null && frameworkElement.Name == childName)
					{
						foundChild = (T)child;
						break;
					}
					foundChild = child.FindChild<T>(childName);

					if (foundChild != null)
					{
						break;
					}
				}
				else
				{
					foundChild = (T)child;
					break;
				}
			}
			return foundChild;
		}
	}
}
