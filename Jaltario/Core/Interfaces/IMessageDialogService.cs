namespace Jaltario.Core.Interfaces
{
    using System.Threading.Tasks;

	/// <summary>
	/// Сервис для отображения диалоговых окон
	/// </summary>
	public interface IMessageDialogService
	{
		/// <summary>
		/// Метод, отображающий диалоговое окно с одной кнопкой и сообщением
		/// </summary>
		/// <param name="message">Сообщение</param>
		/// <returns>Результат</returns>
		Task<DialogResult> ShowMessage(string message);

		/// <summary>
		/// Метод, отображающий диалоговое окно с одной кнопкой и сообщением
		/// </summary>
		/// <param name="message">Сообщение</param>
		/// <param name="title">Заголовок</param>
		/// <returns>Результат</returns>
		Task<DialogResult> ShowMessage(string message, string title);

		/// <summary>
		/// Метод, отображающий диалоговое окно с одной кнопкой и сообщением
		/// </summary>
		/// <param name="message">Сообщение</param>
		/// <param name="title">Заголовок</param>
		/// <param name="actionLable">Текст на кнопке</param>
		/// <returns>Результат</returns>
		Task<DialogResult> ShowMessage(string message, string title, string actionLable);

		/// <summary>
		/// Метод, отображающий диалоговое окно с двумя кнопками и сообщением
		/// </summary>
		/// <param name="message">Сообщение</param>
		/// <param name="leftActionLabel">Текст левой кнопки</param>
		/// <param name="rightActionLabel">Текст правой кнопки</param>
		/// <returns>Результат</returns>
		Task<DialogResult> ShowDialog(string message, string leftActionLabel, string rightActionLabel);

		/// <summary>
		/// Метод, отображающий диалоговое окно с двумя кнопками и сообщением
		/// </summary>
		/// <param name="message">Сообщение</param>
		/// <param name="title">Заголовок</param>
		/// <param name="leftActionLabel">Текст левой кнопки</param>
		/// <param name="rightActionLabel">Текст правой кнопки</param>
		/// <returns>Результат</returns>
		Task<DialogResult> ShowDialog(string message, string title, string leftActionLabel, string rightActionLabel);
	}

	/// <summary>
	/// Which dialog button the user pressed; None is the default and also covers closing without a
	/// choice.
	/// </summary>
	public enum DialogResult 
	{
		None,
		/// <summary>
		/// Left and Right map to leftActionLabel and rightActionLabel in ShowDialog.
		/// </summary>
		Left,
		Right,
		// Names callers give the first (left) and the second (right) button.
		Ok = Left,
		OK = Left,
		Yes = Left,
		OkYes = Left,
		Affirmative = Left,
		Button1 = Left,
		OkButton1 = Left,
		Option1 = Left,
		Second = Right,
		OkButton2 = Right,
		Option2 = Right
	}
}
