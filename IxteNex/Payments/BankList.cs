/*
 * Provides fixed bank-name strings in two static classes, one per country; callers reference a
 * constant instead of typing the name, and since the values are consts, they are compiled into
 * each calling assembly.
 */
namespace IxteNex.Payments
{
    /// <summary>
    /// One constant per bank; the identifier drops the spaces from the name, while the value keeps
    /// the display text.
    /// </summary>
    public static class ListOfBanksInGhana
    {
        public const string AbsaBankGhanaLimited = "Absa Bank Ghana Limited";
        public const string AccessBankGhanaLimited = "Access Bank Ghana Limited";
        public const string AgriculturalDevelopmentBankOfGhana = "Agricultural Development Bank Of Ghana";
        public const string BankOfAfricaGhanaLimited = "Bank Of Africa Ghana Limited";
        public const string CALBankLimited = "CAL Bank Limited";
        public const string ConsolidatedBankGhanaLimited = "Consolidated Bank Ghana Limited";
        public const string EcobankGhanaLimited = "Ecobank Ghana Limited";
        public const string FBNBankGhanaLimited = "FBN Bank Ghana Limited";
        public const string FidelityBankGhanaLimited = "Fidelity Bank Ghana Limited";
        public const string FirstAtlanticBankLimited = "First Atlantic Bank Limited";
        public const string FirstNationalBankGhana = "First National Bank Ghana";
        public const string GCBBankLimited = "GCB Bank Limited";
        public const string GHLBankLimited = "GHL Bank Limited";
        public const string GuarantyTrustBankGhanaLimited = "Guaranty Trust Bank Ghana Limited";
        public const string NationalInvestmentBankLimited = "National Investment Bank Limited";
        public const string OmniBSICBankGhanaLimited = "Omni BSIC Bank Ghana Limited";
        public const string PrudentialBankLimited = "Prudential Bank Limited";
        public const string RepublicBankGhanaLimited = "Republic Bank Ghana Limited";
        /// <summary>
        /// C# allows accented Unicode letters in identifiers, so this name compiles; code referring
        /// to it must spell it with the same characters.
        /// </summary>
        public const string SociétéGénéraleGhanaLimited = "Société Générale Ghana Limited";
        public const string StanbicBankGhanaLimited = "Stanbic Bank Ghana Limited";
        public const string StandardCharteredBankGhanaLimited = "Standard Chartered Bank Ghana Limited";
        public const string UnitedBankForAfricaGhanaLimited = "United Bank For Africa Ghana Limited";
        public const string UniversalMerchantBankLimited = "Universal Merchant Bank Limited";
        public const string ZenithBankGhanaLimited = "Zenith Bank Ghana Limited";
    }

    /// <summary>
    /// Built the same way; a bank present in both countries gets a separate constant in each class
    /// with different text, so a value from one list does not match the other.
    /// </summary>
    public static class ListOfBanksInNigeria
    {
        public const string AccessBankPlc = "Access Bank Plc";
        public const string FidelityBankPlc = "Fidelity Bank Plc";
        public const string FirstCityMonumentBankLimited = "First City Monument Bank Limited";
        public const string FirstBankofNigeriaLimited = "First Bank of Nigeria Limited";
        public const string GuarantyTrustBankPlc = "Guaranty Trust Bank Plc";
        public const string UnionBankOfNigeriaPlc = "Union Bank Of Nigeria Plc";
        public const string UnitedBankForAfricaPlc = "United Bank For Africa Plc";
        /// <summary>
        /// Value text need not match identifier spacing: this value and the next two join or split
        /// words differently from their identifiers, and any exact string comparison sees the
        /// value.
        /// </summary>
        public const string ZenithBankPlc = "ZenithBank Plc";
        public const string CitibankNigeriaLimited = "Citi bank Nigeria Limited";
        public const string EcobankNigeriaPlc = "Eco bank Nigeria Plc";
        public const string HeritageBankingCompanyLimited = "Heritage Banking Company Limited";
        public const string KeystoneBankLimited = "Keystone Bank Limited";
        public const string PolarisBankLimited = "Polaris Bank Limited";
        public const string StanbicIBTCBankPlc = "Stanbic IBTC Bank Plc";
        public const string StandardChartered = "Standard Chartered";
        public const string SterlingBankPlc = "Sterling Bank Plc";
        public const string TitanTrustBankLimited = "Titan Trust Bank Limited";
        public const string UnityBankPlc = "Unity Bank Plc";
        public const string WemaBankPlc = "Wema Bank Plc";
    }
}
