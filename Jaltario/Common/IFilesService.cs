/*
 * File contract: save bytes or text to a path, read text back, delete a path, and report the local
 * folder path, with file operations returning Tasks.
 */
using System.Threading.Tasks;

namespace Jaltario.Common
{
	public interface IFilesService
    {
	    string GetLocalFolderPath();
		
		Task<string> SaveFileAsync(byte[] bytes, string path);

	    Task<string> SaveFileAsync(string text, string path);

		Task DeleteFileAsync(string path);

	    Task<string> ReadTextFileAsync(string path);
    }
}
