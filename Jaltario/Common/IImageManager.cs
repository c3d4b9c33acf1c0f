/*
 * IImageManager gets images by URL or from an IImageUrlsProvider's static and dynamic URLs, stores
 * raw bytes under a key, deletes by key, and creates ILazyImage objects that expose a URL.
 */
namespace Jaltario.Common
{
	using System.Threading.Tasks;

	public interface IImageManager
	{
		ILazyImage CreateLazyImage(string url, string defaultImage);

		Task<string> Get(IImageUrlsProvider urlsProvider, string key = null);
		
		Task<string> Get(string url, string key = null);

		Task<string> Set(string key, byte[] imageData);

		Task Delete(string key);
	}
	
	public interface ILazyImage
	{
		string Url { get; }
	}
	
	public interface IImageUrlsProvider
	{
		string StaticImageUrl { get; }
		
		string DynamicImageUrl { get; }
	}
}
