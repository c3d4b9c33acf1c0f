using System;
using Jaltario.Common.Utils;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Расширение FlowType.
    /// </summary>
    public static class FlowTypeExtension
    {
        /// <summary>
        /// Получить имя flow для типа.
        /// </summary>
        /// <param name="flowType">Тип.</param>

        public static string GetFlowName(this FlowType flowType)
        {
            // Throws for a FlowType member that carries no FlowAttribute, so every value passed in
            // needs the attribute.
            var attribute =  EnumHelper.GetAttribute<FlowAttribute>(flowType);
            if (attribute == null)
                throw new NotImplementedException("Unknown FlowName flowType: " + flowType);

            return attribute.FlowName;
        }


        /// <summary>
        /// Получить имя события для аналитики.
        /// </summary>
        /// <param name="flowType">Тип.</param>

        public static string GetEventForAnalytic(this FlowType flowType)
        {
            // Same rule as GetFlowName: a member without FlowAttribute throws rather than
            // returning null.
            var attribute = EnumHelper.GetAttribute<FlowAttribute>(flowType);
            if (attribute == null)
                throw new NotImplementedException("Unknown FlowName flowType: " + flowType);

            return attribute.EventForAnalytic;
        }
    }
}
