namespace Jaltario.Payments.ViewModels
{
	/// <summary>
	/// Обработчик события изменений какого-либо ресурса.
	/// </summary>
	/// <param name="selectedResource">Выбранное значение, которое заменило предыдущее.</param>
	public delegate void ResourceChangedListener(ResourceValueItemViewModel selectedResource);

}
