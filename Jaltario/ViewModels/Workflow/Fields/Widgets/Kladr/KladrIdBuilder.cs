using System.Linq;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    /// <summary>
    /// Код КЛАДР, который можно обрезать до уровня: СС РРР ГГГ ППП (населенный пункт, 11 цифр,
    /// с признаком актуальности АА - 13), УУУУ (улица, 15 цифр, с АА - 17), ДДДД (дом, 19 цифр).
    /// </summary>
    public class KladrIdBuilder
    {
        private const int CityLength = 11;
        private const int StreetLength = 15;
        private const int HouseLength = 19;
        private const string Actuality = "00";

        private readonly string _kladrId;

        private KladrIdBuilder(string kladrId, KladrIdLevel level)
        {
            _kladrId = kladrId;
            KladrIdLevel = level;
        }

        /// <summary>
        /// Уровень, до которого GetKladrId() обрезает исходный код
        /// </summary>
        public KladrIdLevel KladrIdLevel { get; set; }

        /// <summary>
        /// Разбирает код из цифр длиной 13 (населенный пункт), 17 (улица) или 19 (дом)
        /// </summary>
        public static bool TryCreate(string kladrId, out KladrIdBuilder builder)
        {
            builder = null;
            if (string.IsNullOrEmpty(kladrId) || !kladrId.All(char.IsDigit))
                return false;

            KladrIdLevel level;
            switch (kladrId.Length)
            {
                case CityLength + 2:
                    level = KladrIdLevel.City;
                    break;
                case StreetLength + 2:
                    level = KladrIdLevel.Street;
                    break;
                case HouseLength:
                    level = KladrIdLevel.House;
                    break;
                default:
                    return false;
            }

            builder = new KladrIdBuilder(kladrId, level);
            return true;
        }

        public string GetKladrId()
        {
            return GetKladrId(KladrIdLevel);
        }

        /// <summary>
        /// Код до заданного уровня; уровень ниже исходного кода дает исходный код, None - пустую строку
        /// </summary>
        public string GetKladrId(KladrIdLevel level)
        {
            switch (level)
            {
                case KladrIdLevel.None:
                    return string.Empty;
                case KladrIdLevel.City:
                    return _kladrId.Substring(0, CityLength) + Actuality;
                case KladrIdLevel.Street:
                    return _kladrId.Length >= StreetLength
                        ? _kladrId.Substring(0, StreetLength) + Actuality
                        : _kladrId;
                default:
                    return _kladrId.Length >= HouseLength
                        ? _kladrId.Substring(0, HouseLength)
                        : _kladrId;
            }
        }
    }
}
