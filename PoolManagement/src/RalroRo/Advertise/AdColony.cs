/*
 * Static front for AdColony ads on a singleton kept across scene loads. Show, IsAvailable and
 * ReceivesCallback forward to one AdColonyAndroidClient created once. RewardReceived raises
 * OnRewardReceived with the string it receives.
 */
using System;
using RalroRo.Attributes;

namespace RalroRo.Advertise
{
    [RalroRoSingleton(DontDestroyOnLoad = true)]
    public class AdColony : RalroRoSingleton<AdColony>
    {
        /// <summary>
        /// Lists the two method-name constants below.
        /// </summary>
        public static String[] Functions = { ShowAdColonyMethodName, IsAdColonyAvailableMethodName };

        public const string ShowAdColonyMethodName = "ShowAdColony";
        public const string IsAdColonyAvailableMethodName = "IsAdColonyAvailable";

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public static event Action<string> OnRewardReceived = delegate { };

        public void RewardReceived(string value)
        {
            OnRewardReceived(value);
        }

        private static readonly IAdColonyFactory factory = new AdColonyAndroidClient();

        public static void Show()
        {
            factory.Show();
        }

        public static bool IsAvailable()
        {
            return factory.IsAvailable();
        }

        public static bool ReceivesCallback()
        {
            return factory.ReceivesCallback();
        }
    }
}
