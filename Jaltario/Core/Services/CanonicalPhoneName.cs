/*
 * Pairs a reported manufacturer and model with their canonical forms, notes and a resolved flag.
 */
namespace Jaltario.Core.Services
{
    public class CanonicalPhoneName
    {
        public string ReportedManufacturer { get; set; }
        public string ReportedModel { get; set; }
        public string CanonicalManufacturer { get; set; }
        public string CanonicalModel { get; set; }
        public string Comments { get; set; }
        public bool IsResolved { get; set; }
        /// <summary>
        /// A null part renders as empty, leaving a stray leading or trailing space.
        /// </summary>
        public string FullCanonicalName => $"{CanonicalManufacturer} {CanonicalModel}";
    }
}
