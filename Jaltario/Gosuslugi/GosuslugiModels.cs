using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Jaltario.RequestManagers.Ufs;

namespace Jaltario.Gosuslugi
{
    /// <summary>
    /// Requests of one public-services flow (pension transfer or pension statement).
    /// </summary>
    public interface IGosuslugiRequestManager
    {
        Task<UfsContainer<ListResponse>> ListAsync();
    }

    /// <summary>
    /// Requests shared by every public-services flow.
    /// </summary>
    public interface ICommonGosuslugiRequestManager
    {
        Task<UfsContainer<DocumentResponse>> DownloadDocumentAsync(string path);
    }

    /// <summary>
    /// The user's documents of a flow and the promo shown when there are none.
    /// </summary>
    public class ListResponse
    {
        [JsonProperty("documents")]
        public List<Document> Documents { get; set; }

        [JsonProperty("promo")]
        public Promo Promo { get; set; }
    }

    /// <summary>
    /// A downloaded document, base 64.
    /// </summary>
    public class DocumentResponse
    {
        [JsonProperty("document")]
        public string Document { get; set; }
    }

    public class Document
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("product")]
        public DocumentProduct Product { get; set; }

        [JsonProperty("type")]
        public DocumentType Type { get; set; }

        [JsonProperty("status")]
        public DocumentStatusType Status { get; set; }

        [JsonProperty("statusDescription")]
        public string StatusDescription { get; set; }

        /// <summary>
        /// Date text of the last change, ISO 8601.
        /// </summary>
        [JsonProperty("lastEdited")]
        public string LastEdited { get; set; }
    }

    public class DocumentProduct
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class Promo
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("imageStyle")]
        public ImageStyleType ImageStyle { get; set; }

        [JsonProperty("button")]
        public PromoButton Button { get; set; }

        [JsonProperty("fields")]
        public List<PromoField> Fields { get; set; }
    }

    public class PromoButton
    {
        [JsonProperty("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// One line of the promo text.
    /// </summary>
    public class PromoField
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
