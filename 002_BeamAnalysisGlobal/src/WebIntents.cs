namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        /// <summary>
        /// The web-service tasks the app runs in the background; RunningIntents holds those in progress so
        /// that one task is never started twice at a time.
        /// </summary>
        public enum WebIntents
        {
            FirstTimePing,
            NormalPing,
            UserRegistration,
            RequestFreeTrial,
            CheckFreeTrial,
            CheckFreeTrialCampaign,
            PlayStoreInAppPurchase,
            PaymentDetails,
            PurchaseConfirmation,
            VendorIdentification,
            DownloadMessages,
            ErrorReport
        }
    }
}
