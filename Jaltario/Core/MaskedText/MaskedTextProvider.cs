using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Jaltario.Core.MaskedText
{
	/// <summary>
	/// Holds text typed into a mask. Each visible mask character is one position: '0' digit,
	/// '9'/'#' digit or space, '*' digit or star, 'L'/'?' letter, '&amp;'/'C' any character,
	/// 'A'/'a' letter or digit, '.', ',', ':', '/', '$' culture placeholders; any other character is
	/// a literal. '>' and '<' turn the following input upper or lower case, '|' ends that.
	/// Indexes are positions in the displayed text.
	/// </summary>
	public class MaskedTextProvider
	{
		public const int InvalidIndex = -1;

		private List<EditPosition> _positions;

		public MaskedTextProvider(string mask) : this(mask, CultureInfo.CurrentCulture)
		{
		}

		public MaskedTextProvider(string mask, CultureInfo culture)
		{
			if (mask == null)
			{
				throw new ArgumentNullException(nameof(mask));
			}

			Culture = culture ?? CultureInfo.CurrentCulture;
			PromptChar = ' ';
			ResetOnSpace = true;
			SkipLiterals = true;

			var positions = new List<EditPosition>();
			var state = EditState.None;
			foreach (var maskChar in mask)
			{
				switch (maskChar)
				{
					case '>':
						state = EditState.UpperCase;
						break;
					case '<':
						state = EditState.LowerCase;
						break;
					case '|':
						state = EditState.None;
						break;
				}

				positions.Add(EditPosition.Create(this, state, maskChar));
			}

			_positions = positions.Where(s => s.Visible).ToList();
		}

		public CultureInfo Culture { get; }

		/// <summary>
		/// Shown in place of an empty position. A space by default, so a number shorter than its
		/// mask displays without placeholder marks.
		/// </summary>
		public char PromptChar { get; set; }

		/// <summary>
		/// A typed space clears the position it lands on instead of being checked against it.
		/// </summary>
		public bool ResetOnSpace { get; set; }

		/// <summary>
		/// Typing a literal's own character over it steps over the literal.
		/// </summary>
		public bool SkipLiterals { get; set; }

		/// <summary>
		/// Letter positions take only A–Z and a–z.
		/// </summary>
		public bool AsciiOnly { get; set; }

		public int Length => _positions.Count;

		public int AssignedEditPositionCount => _positions.Count(s => s.Editable && s.FilledIn);

		public static bool IsValidInputChar(char c)
		{
			return Char.IsLetterOrDigit(c) || Char.IsPunctuation(c) || Char.IsSymbol(c) || c == ' ';
		}

		public bool IsEditPosition(int position)
		{
			return position >= 0 && position < Length && _positions[position].Editable;
		}

		/// <summary>
		/// The nearest edit position at or after (direction true) or at or before (false) the
		/// given one.
		/// </summary>
		public int FindEditPositionFrom(int position, bool direction)
		{
			return Find(position, direction, s => s.Editable);
		}

		public int FindUnassignedEditPositionFrom(int position, bool direction)
		{
			return Find(position, direction, s => s.Editable && !s.FilledIn);
		}

		/// <summary>
		/// Clears the mask and fills it from the text. A character that fits no position is
		/// dropped; a literal of the text that equals the mask literal it meets is stepped over.
		/// </summary>
		public void TolerantSet(string input)
		{
			Clear();

			if (string.IsNullOrEmpty(input))
			{
				return;
			}

			var position = 0;
			foreach (var c in input)
			{
				if (position >= Length)
				{
					break;
				}

				MaskedTextResultHint hint;
				if (!_positions[position].Editable)
				{
					if (_positions[position].Match(c, out hint, false))
					{
						position++;
						continue;
					}

					position = FindEditPositionFrom(position, true);
					if (position == InvalidIndex)
					{
						break;
					}
				}

				if (_positions[position].Match(c, out hint, false) && hint != MaskedTextResultHint.CharacterEscaped)
				{
					position++;
				}
			}
		}

		/// <summary>
		/// Inserts the text at the position and moves the characters after it to the right. Fails
		/// and changes nothing when a character does not fit or pushed text falls off the end.
		/// </summary>
		public bool InsertAt(string input, int position)
		{
			if (input == null)
			{
				throw new ArgumentNullException(nameof(input));
			}

			if (position < 0 || position >= Length)
			{
				return false;
			}

			var backup = Backup();
			var start = FindEditPositionFrom(position, true);
			var tail = start == InvalidIndex ? new List<char>() : TakeFrom(start);

			foreach (var c in input)
			{
				if (position >= Length)
				{
					return Restore(backup);
				}

				MaskedTextResultHint hint;
				if (!_positions[position].Editable)
				{
					if (_positions[position].Match(c, out hint, false))
					{
						position++;
						continue;
					}

					position = FindEditPositionFrom(position, true);
					if (position == InvalidIndex)
					{
						return Restore(backup);
					}
				}

				if (!_positions[position].Match(c, out hint, false))
				{
					return Restore(backup);
				}

				position++;
			}

			return PutFrom(position, tail) || Restore(backup);
		}

		public bool RemoveAt(int position)
		{
			return RemoveAt(position, position);
		}

		/// <summary>
		/// Empties the positions from start to end and moves the characters after them to the
		/// left.
		/// </summary>
		public bool RemoveAt(int startPosition, int endPosition)
		{
			if (startPosition < 0 || endPosition >= Length || startPosition > endPosition)
			{
				return false;
			}

			var backup = Backup();
			var next = FindEditPositionFrom(endPosition + 1, true);
			var tail = next == InvalidIndex ? new List<char>() : TakeFrom(next);

			for (var i = startPosition; i <= endPosition; i++)
			{
				_positions[i].Reset();
			}

			return PutFrom(startPosition, tail) || Restore(backup);
		}

		/// <summary>
		/// The whole mask, empty positions shown as PromptChar.
		/// </summary>
		public string ToDisplayString()
		{
			return string.Concat(_positions.Select(s => s.Text));
		}

		/// <summary>
		/// The mask up to the last filled position.
		/// </summary>
		public string ToShortDisplayString()
		{
			var last = FindLast(s => s.Editable && s.FilledIn);
			return string.Concat(_positions.Take(last + 1).Select(s => s.Text));
		}

		/// <summary>
		/// The text with or without the empty positions (as PromptChar) and the literals.
		/// </summary>
		public string ToString(bool includePrompt, bool includeLiterals)
		{
			var builder = new StringBuilder();
			foreach (var position in _positions)
			{
				if (!position.Editable)
				{
					if (includeLiterals)
					{
						builder.Append(position.Text);
					}
				}
				else if (position.FilledIn || includePrompt)
				{
					builder.Append(position.Text);
				}
			}

			return builder.ToString();
		}

		private void Clear()
		{
			foreach (var position in _positions)
			{
				position.Reset();
			}
		}

		private int Find(int position, bool direction, Func<EditPosition, bool> predicate)
		{
			var step = direction ? 1 : -1;
			for (var i = position; i >= 0 && i < Length; i += step)
			{
				if (predicate(_positions[i]))
				{
					return i;
				}
			}

			return InvalidIndex;
		}

		private int FindLast(Func<EditPosition, bool> predicate)
		{
			return Find(Length - 1, false, predicate);
		}

		/// <summary>
		/// Takes out the input of every edit position from the given one on ('\0' for an empty
		/// one), trailing empties dropped.
		/// </summary>
		private List<char> TakeFrom(int position)
		{
			var tail = new List<char>();
			for (var i = position; i < Length; i++)
			{
				if (_positions[i].Editable)
				{
					tail.Add(_positions[i].OriginalInput);
					_positions[i].Reset();
				}
			}

			while (tail.Count > 0 && tail[tail.Count - 1] == '\0')
			{
				tail.RemoveAt(tail.Count - 1);
			}

			return tail;
		}

		private bool PutFrom(int position, List<char> values)
		{
			foreach (var value in values)
			{
				position = FindEditPositionFrom(position, true);
				if (position == InvalidIndex)
				{
					return false;
				}

				MaskedTextResultHint hint;
				if (value == '\0')
				{
					_positions[position].Reset();
				}
				else if (!_positions[position].Match(value, out hint, false))
				{
					return false;
				}

				position++;
			}

			return true;
		}

		private List<EditPosition> Backup()
		{
			return _positions.Select(s => s.Clone()).ToList();
		}

		private bool Restore(List<EditPosition> backup)
		{
			_positions = backup;
			return false;
		}
	}
}
