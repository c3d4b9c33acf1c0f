namespace Jaltario.Core
{
	/// <summary>
	/// Геоточка.
	/// </summary>
	public class InnerGeopoint
	{
		/// <summary>
		/// Широта.
		/// </summary>
		public double Latitude;

		/// <summary>
		/// Долгота.
		/// </summary>
		public double Longitude;

		/// <summary>
		/// Parameterless form leaves both coordinates at 0.0, which is indistinguishable from a
		/// real point at latitude 0, longitude 0.
		/// </summary>
		public InnerGeopoint()
		{
		}

		/// <summary>
		/// Latitude comes first: new InnerGeopoint(55.75, 37.62) sets Latitude 55.75 and Longitude
		/// 37.62.
		/// </summary>
		public InnerGeopoint(double latitude, double longitude)
		{
			this.Latitude = latitude;
			this.Longitude = longitude;
		}
	}
}
