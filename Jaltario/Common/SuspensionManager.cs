using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using Windows.Storage;

namespace Jaltario.Common
{
    /// <summary>
    /// Сохранённое состояние сеанса приложения: восстанавливается после завершения системой.
    /// </summary>
    internal sealed class SuspensionManager
    {
        private const string SessionStateFilename = "_sessionState.xml";

        /// <summary>
        /// The state read back by the last RestoreAsync.
        /// </summary>
        public static Dictionary<string, object> SessionState { get; private set; } = new Dictionary<string, object>();

        /// <summary>
        /// Reads the saved session state; a missing or unreadable file fails with SuspensionManagerException.
        /// </summary>
        public static async Task RestoreAsync()
        {
            try
            {
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync(SessionStateFilename);
                var text = await FileIO.ReadTextAsync(file);
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                using (var reader = XmlReader.Create(new StringReader(text)))
                {
                    SessionState = (Dictionary<string, object>)serializer.ReadObject(reader);
                }
            }
            catch (Exception e)
            {
                throw new SuspensionManagerException(e);
            }
        }
    }

    public class SuspensionManagerException : Exception
    {
        public SuspensionManagerException(Exception e)
            : base("SuspensionManager failed", e)
        {
        }
    }
}
