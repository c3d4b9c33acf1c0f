namespace Jaltario.Core.Interfaces
{
	using System.Threading.Tasks;

	/// <summary>
	/// Support flags describe whether the device has the feature at all; the IsEnabled flags
	/// describe whether access is currently granted. Run SetupSystemCapabilities and the Check
	/// methods before relying on the flags.
	/// </summary>
	public interface ICapabilitiesService
	{
		/// <summary>
		/// Метод получения поддержки конкретных функций
		/// </summary>
		Task SetupSystemCapabilities();

		/// <summary>
		/// Метод получения поддержки камеры вообще
		/// </summary>
		/// <returns>true - если поддержка есть, false - если поддержки нет</returns>
		bool CameraSystemCapability { get; }

		/// <summary>
		/// Метод получения поддержки контактов вообще
		/// </summary>
		/// <returns>true - если поддержка есть, false - если поддержки нет</returns>
		bool ContactsSystemCapability { get; }

		/// <summary>
		/// Метод получения поддержки GPS-сигнала вообще
		/// </summary>
		/// <returns>true - если поддержка есть, false - если поддержки нет</returns>
		bool GpsSystemCapability { get; }

		/// <summary>
		/// Метод получения доступности камеры
		/// </summary>
		/// <returns>true - если доступ есть, false - если доступа нет</returns>
		bool CameraIsEnabled { get; }

		/// <summary>
		/// Метод получения доступности контактов
		/// </summary>
		/// <returns>true - если доступ есть, false - если доступа нет</returns>
		bool ContactsIsEnabled { get; }

		/// <summary>
		/// Метод получения доступности GPS-сигнала
		/// </summary>
		/// <returns>true - если доступ есть, false - если доступа нет</returns>
		bool GpsIsEnabled { get; }

		/// <summary>
		/// Метод проверки возможности доступа к контактам
		/// </summary>
		Task CheckContactsAccess();

		/// <summary>
		/// Метод проверки возможности доступа к камере
		/// </summary>
		Task CheckCameraAccess();

		/// <summary>
		/// Метод проверки возможности доступа к GPS-модулю
		/// </summary>
		Task CheckGpsAccess();
	}
}
