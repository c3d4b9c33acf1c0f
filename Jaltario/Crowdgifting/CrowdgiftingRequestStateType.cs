namespace Jaltario.Crowdgifting
{
	/// <summary>
	/// Состояние краудгифтинг события
	/// </summary>
	public class CrowdgiftingRequestStateType
	{
		/// <summary>
		/// Закрыто
		/// </summary>
		public static readonly CrowdgiftingRequestStateType Closed = new CrowdgiftingRequestStateType ("Закрыт");
		/// <summary>
		/// Открыто
		/// </summary>
		public static readonly CrowdgiftingRequestStateType Opened = new CrowdgiftingRequestStateType ("Открыт");

		/// <summary>
		/// Display name; Parse accepts exactly this text, and ToString returns it.
		/// </summary>
		readonly string _name;

		/// <summary>
		/// Private, so Closed and Opened are the only instances ever created. The reference check
		/// in IsActiveState relies on this.
		/// </summary>
		CrowdgiftingRequestStateType (string name)
		{
			_name = name;
		}

		/// <summary>
		/// Разбор строкового представления состояния краудгифтинг события
		/// </summary>
		/// <param name="value">Состояние</param>
		/// <returns>Состояние краудгифтинг события или <c>null</c></returns>
		public static CrowdgiftingRequestStateType Parse (string value)
		{
			// Exact, case-sensitive match on the display name. Null, empty or any other text falls
			// through to null.
			if (value == Closed.ToString ()) {
				return Closed;
			}
			if (value == Opened.ToString ()) {
				return Opened;
			}
			return null;
		}

		/// <summary>
		/// Является ли состояние активным
		/// </summary>
		public bool IsActiveState ()
		{
			return this == Opened;
		}

		/// <summary>
		/// Строковое представление состояния
		/// </summary>
		/// <returns>Состояние</returns>
		public override string ToString ()
		{
			return _name;
		}

	}
}
