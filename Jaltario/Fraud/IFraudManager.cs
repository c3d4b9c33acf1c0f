/*
 * Gathers information into one string through CollectInfo, its only member.
 */
using System;

namespace Jaltario.Fraud
{
    public interface IFraudManager
    {
        String CollectInfo();
    }
}
