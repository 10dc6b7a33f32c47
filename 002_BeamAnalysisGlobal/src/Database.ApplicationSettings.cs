/*
 * Declares the enumerations used by the application settings and converts the whole settings
 * object to and from one delimited string. ToText puts each setting under a fixed key in a
 * dictionary and joins it with DictionaryToString. FromText splits the text with
 * DictionaryFromString and reads back the same keys ToText writes, so a key renamed on one side
 * stops that setting from round-tripping. Enum settings are stored as their integer values and
 * cast back on reading. Numbers and dates are written with ToString and read back by parsing, so a
 * round trip relies on the same culture being active at both ends. Every read passes a default
 * value of the setting's type alongside the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BeamAnalysisGlobal;

using MatrixLibrary;
using BeamAnalysisLibrary;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.Res;

using Android.Net;

namespace BeamAnalysisGlobal
{
    static partial class Database
    {

        public partial class ApplicationSettings
        {
            /// <summary>
            /// Stored in the settings text as an integer, so the order of the members fixes the
            /// saved values. Reordering them changes what existing saved data means.
            /// </summary>
            public enum GridTypes
            {
                None,
                Horizontal,
                Vertical,
                Both
            }

            /// <summary>
            /// Names the colour roles of a drawing colour scheme.
            /// </summary>
            public enum SchemeColors
            {
                Background,
                Outline,
                Dimension,
                Axis,
                Grid,
                Load,
                Text,
                Highlight
            }

            /// <summary>
            /// Also saved as its integer value; Metric is used as the default when reading.
            /// </summary>
            public enum UnitTypes
            {
                None,
                Metric,
                Imperial
            }


            /// <summary>
            /// Saved as an integer, with All as the default when reading. Adding members anywhere
            /// but the end shifts the meaning of stored numbers.
            /// </summary>
            public enum LoadDimensionStyles
            {
                None,
                PointOnly,
                MomentOnly,
                UDLOnly,
                SpotOnly,
                All
            }


            /// <summary>
            /// Each value goes under a fixed key and becomes a string through ToString or an
            /// integer cast. The resulting dictionary is joined with DictionaryToString.
            /// </summary>
            internal string ToText()
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();

                // The user and registration values are turned into text with ToString before they
                // are added.
                Result.Add("UserName", UserName.ToString());
                Result.Add("UserLocation", UserLocation.ToString());
                Result.Add("UserEmailAddress", UserEmailAddress.ToString());
                Result.Add("UserVendorID", UserVendorID.ToString());
                Result.Add("UserVendorName", UserVendorName.ToString());
                Result.Add("UserVendorPrice", UserVendorPrice.ToString());
                Result.Add("UserRegistrationDate", UserRegistrationDate.ToString());
                Result.Add("UserRegistrationUploaded", UserRegistrationUploaded.ToString());


                // These fields are added as they are, without ToString, so they have to be strings
                // already.
                Result.Add("BankName", BankName);
                Result.Add("AccountName", AccountName);
                Result.Add("AccountNo", AccountNo);
                Result.Add("PurchasePrice", PurchasePrice);
                Result.Add("AccountDetailsDownloadDate", AccountDetailsDownloadDate);


                // The enum is written as its integer so FromText can cast it straight back.
                Result.Add("GRID_TYPE", ((int)GRID_TYPE).ToString());
                Result.Add("GRID_XSPACING", GRID_XSPACING.ToString());
                Result.Add("GRID_YSPACING", GRID_YSPACING.ToString());
                // DateTime values written with ToString follow the current culture's format;
                // FromText parses them back with DateTime.Parse.
                Result.Add("LastTrialStatusCheckDate", LastTrialStatusCheckDate.ToString());
                Result.Add("TrialCheckElapsedTime", TrialCheckElapsedTime.ToString());
                Result.Add("FreeTrialCampaignActive", FreeTrialCampaignActive.ToString());
                Result.Add("LastFreeTrialCampaignCheck", LastFreeTrialCampaignCheck.ToString());
                Result.Add("ShowStartupTip", ShowStartupTip.ToString());
                Result.Add("InstallDate", InstallDate);
                Result.Add("LastConnectionDateOnDevice", LastConnectionDateOnDevice);
                Result.Add("LastConnectionDateOnServer", LastConnectionDateOnServer);
                Result.Add("IsUnlocked", IsUnlocked.ToString());
                Result.Add("UnlockMethod", UnlockMethod.ToString());
                Result.Add("UnlockDate", UnlockDate.ToString());
                Result.Add("TrialStartDate", TrialStartDate.ToString());
                Result.Add("TrialEndDate", TrialEndDate.ToString());
                Result.Add("SelectedColorScheme", SelectedColorScheme);
                Result.Add("UploadFirstPingAsReport", UploadFirstPingAsReport.ToString());
                Result.Add("PurchasePayloadUploaded", PurchasePayloadUploaded.ToString());
                Result.Add("PurchasePayload", PurchasePayload);
                Result.Add("FirstPingUploaded", FirstPingUploaded.ToString());
                Result.Add("FirstPingPayload", FirstPingPayload);
                Result.Add("PaymentVerificationAttempts", PaymentVerificationAttempts.ToString());
                Result.Add("PaymentDetailsUploaded", PaymentDetailsUploaded.ToString());
                Result.Add("PaymentDetailsToken", PaymentDetailsToken);
                Result.Add("PaymentDetails", PaymentDetails);
                // The token list is joined with a backtick, and FromText splits on that same
                // character. A token that contains a backtick would come back as two tokens.
                Result.Add("BroadcastTokens", Utility.ListToString(BroadcastTokens, "`"));
                Result.Add("TotalLogDays", TotalLogDays.ToString());
                Result.Add("DisabledVersion", DisabledVersion.ToString());
                Result.Add("HasViewedDemo", HasViewedDemo.ToString());
                Result.Add("AppIDData", AppIDData);
                Result.Add("ClipboardSaveData", ClipboardSaveData);
                Result.Add("PingTokenData", PingTokenData);


                // The key keeps the field's spelling "Potriat", and FromText reads exactly the
                // same key.
                Result.Add("EditPanelPotriatHeight", EditPanelPotriatHeight.ToString());
                Result.Add("EditPanelLandscapeHeight", EditPanelLandscapeHeight.ToString());

                // Enums from the beam library and the matrix solver are also stored as integers.
                Result.Add("DefaultBeamType", ((int)DefaultBeamType).ToString());
                Result.Add("DefaultBeamNamePrefix", DefaultBeamNamePrefix);
                Result.Add("DefaultBeamBreadth", DefaultBeamBreadth.ToString());
                Result.Add("DefaultBeamDepth", DefaultBeamDepth.ToString());
                Result.Add("DefaultUnitWeight", DefaultUnitWeight.ToString());
                Result.Add("DefaultSpanLength", DefaultSpanLength.ToString());
                Result.Add("DefaultNoOfSpans", DefaultNoOfSpans.ToString());
                Result.Add("DefaultLiveLoadSelection", ((int)DefaultLiveLoadSelection).ToString());
                Result.Add("DefaultLiveLoadValue", DefaultLiveLoadValue.ToString());
                Result.Add("DefaultYoungsModulus", DefaultYoungsModulus.ToString());
                Result.Add("DefaultMomentOfInertia", DefaultMomentOfInertia.ToString());
                Result.Add("DefaultCrossSectionalArea", DefaultCrossSectionalArea.ToString());
                Result.Add("DefaultAnalysisMethod", ((int)DefaultAnalysisMethod).ToString());

                Result.Add("AutoGenerateLoadcases", AutoGenerateLoadcases.ToString());


                // The display and report options follow, each converted with ToString.
                Result.Add("Precision", Precision.ToString());
                Result.Add("Units", ((int)Units).ToString());
                Result.Add("ShowSpanValuesInReports", ShowSpanValuesInReports.ToString());
                Result.Add("AutoHideLoadcaseToggler", AutoHideLoadcaseToggler.ToString());
                Result.Add("LoadcaseTogglerDelaySecs", LoadcaseTogglerDelaySecs.ToString());
                Result.Add("ShowLoadcaseTitleInDrawing", ShowLoadcaseTitleInDrawing.ToString());
                Result.Add("ExportScaleFactor", ExportScaleFactor.ToString());
                Result.Add("ExportCurveQuality", ExportCurveQuality.ToString());
                Result.Add("ShowViewerOptions", ShowViewerOptions.ToString());
                Result.Add("ShowDeflectionAndSlope", ShowDeflectionAndSlope.ToString());
                Result.Add("ShowTips", ShowTips.ToString());


                // Drawing options: floats and bools converted with ToString in the current
                // culture.
                Result.Add("DRAWING_DEFLECTION_SCALE", DRAWING_DEFLECTION_SCALE.ToString());
                Result.Add("DRAWING_SHOW_DEFLECTION", DRAWING_SHOW_DEFLECTION.ToString());
                Result.Add("DRAWING_SHOW_MAX_DEFLECTION", DRAWING_SHOW_MAX_DEFLECTION.ToString());

                Result.Add("DRAWING_SHOW_SUPPORT_RXNS", DRAWING_SHOW_SUPPORT_RXNS.ToString());
                Result.Add("DRAWING_INVERT_AXIS", DRAWING_INVERT_AXIS.ToString());
                // The key is DRAWING_AUTOSIZE_SUPPORTS although the field is DRAWING_AUTOSIZE;
                // FromText uses the same key, so the two sides match.
                Result.Add("DRAWING_AUTOSIZE_SUPPORTS", DRAWING_AUTOSIZE.ToString());
                Result.Add("DRAWING_SUPPORT_SIZE", DRAWING_SUPPORT_SIZE.ToString());
                Result.Add("DRAWING_SHOW_BMD", DRAWING_SHOW_BMD.ToString());
                Result.Add("DRAWING_SHOW_SFD", DRAWING_SHOW_SFD.ToString());
                Result.Add("DRAWING_PLOT_SIZE", DRAWING_PLOT_SIZE.ToString());
                Result.Add("DRAWING_PLOT_DROP", DRAWING_PLOT_DROP.ToString());
                Result.Add("DRAWING_PLOT_SPACING", DRAWING_PLOT_SPACING.ToString());

                Result.Add("DRAWING_SHOW_NODES", DRAWING_SHOW_NODES.ToString());
                Result.Add("DRAWING_NODE_SIZE", DRAWING_NODE_SIZE.ToString());
                Result.Add("DRAWING_UDL_SIZE", DRAWING_UDL_SIZE.ToString());
                Result.Add("DRAWING_CURVED_DL_STYLE", DRAWING_CURVED_DL_STYLE.ToString());
                Result.Add("DRAWING_SPOTLOAD_SIZE", DRAWING_SPOTLOAD_SIZE.ToString());

                Result.Add("DRAWING_TEXT_SIZE", DRAWING_TEXT_SIZE.ToString());
                Result.Add("DRAWING_TEXT_DROP", DRAWING_TEXT_DROP.ToString());

                Result.Add("DRAWING_SHOW_DIM", DRAWING_SHOW_DIM.ToString());
                Result.Add("DRAWING_DIM_SIZE", DRAWING_DIM_SIZE.ToString());
                Result.Add("DRAWING_DIM_DROP", DRAWING_DIM_DROP.ToString());
                // The load dimension style is stored as its integer value.
                Result.Add("DRAWING_LOAD_DIMSTYLE", ((int)DRAWING_LOAD_DIMSTYLE).ToString());


                // Display options for matrix output.
                Result.Add("MATRIX_ELEMENT_PRECISION", MATRIX_ELEMENT_PRECISION.ToString());
                Result.Add("MATRIX_CELL_SPACING", MATRIX_CELL_SPACING.ToString());
                Result.Add("MATRIX_SHOW_BRACKETS", MATRIX_SHOW_BRACKETS.ToString());
                Result.Add("MATRIX_SHOW_LABEL", MATRIX_SHOW_LABEL.ToString());
                Result.Add("MATRIX_SHOW_TITLE", MATRIX_SHOW_TITLE.ToString());
                Result.Add("MATRIX_HIGHLIGHT_NON_ZERO", MATRIX_HIGHLIGHT_NON_ZERO.ToString());



                // The separators must be the same ones FromText passes to DictionaryFromString.
                return Utility.DictionaryToString(Result, "¶", "§");
            }

            /// <summary>
            /// Rebuilds every setting from text produced by ToText. Each line pairs a key with a
            /// default of the setting's type. There is no try/catch here, so a parse exception
            /// passes up to the caller.
            /// </summary>
            internal void FromText(string DataSource)
            {
                // Splits the text on the same two separators ToText used to join it.
                Dictionary<string, string> Source = Utility.DictionaryFromString(DataSource, "¶", "§");


                UserName = Utility.ReadDictionary(Source, "UserName", "");
                UserLocation = Utility.ReadDictionary(Source, "UserLocation", "");
                UserEmailAddress = Utility.ReadDictionary(Source, "UserEmailAddress", "");
                UserVendorID = Utility.ReadDictionary(Source, "UserVendorID", "");
                UserVendorName = Utility.ReadDictionary(Source, "UserVendorName", "");
                UserVendorPrice = Utility.ReadDictionary(Source, "UserVendorPrice", "");
                UserRegistrationDate = Utility.ReadDictionary(Source, "UserRegistrationDate", "");
                // Bool settings use a bool default; string settings use an empty-string default.
                UserRegistrationUploaded = Utility.ReadDictionary(Source, "UserRegistrationUploaded", false);


                // The bank and price fields use the DEFAULT_ constants rather than empty strings
                // as their defaults.
                BankName = Utility.ReadDictionary(Source, "BankName", DEFAULT_BANK_NAME);
                AccountName = Utility.ReadDictionary(Source, "AccountName", DEFAULT_ACCOUNT_NAME);
                AccountNo = Utility.ReadDictionary(Source, "AccountNo", DEFAULT_ACCOUNT_NO);
                PurchasePrice = Utility.ReadDictionary(Source, "PurchasePrice", DEFAULT_APP_PRICE);
                AccountDetailsDownloadDate = Utility.ReadDictionary(Source, "AccountDetailsDownloadDate", "");


                // The stored value is cast from int. A number that matches no member still casts
                // without error and gives an undefined GridTypes value.
                GRID_TYPE = (GridTypes)Utility.ReadDictionary(Source, "GRID_TYPE", (int)GridTypes.Both);
                GRID_XSPACING = Utility.ReadDictionary(Source, "GRID_XSPACING", 0.5f);
                GRID_YSPACING = Utility.ReadDictionary(Source, "GRID_YSPACING", 0.5f);
                // The default is DateTime.MinValue formatted as text and then parsed again. A
                // stored value that DateTime.Parse cannot read throws FormatException.
                LastTrialStatusCheckDate = DateTime.Parse(Utility.ReadDictionary(Source, "LastTrialStatusCheckDate", DateTime.MinValue.ToString()));
                // The default is written as 1 * 60 * 60, which is 3600.
                TrialCheckElapsedTime = Utility.ReadDictionary(Source, "TrialCheckElapsedTime", 1 * 60 * 60);
                FreeTrialCampaignActive = Utility.ReadDictionary(Source, "FreeTrialCampaignActive", true);
                // Read the same way as LastTrialStatusCheckDate: text parsed with DateTime.Parse,
                // defaulting to MinValue.
                LastFreeTrialCampaignCheck = DateTime.Parse(Utility.ReadDictionary(Source, "LastFreeTrialCampaignCheck", DateTime.MinValue.ToString()));
                ShowStartupTip = Utility.ReadDictionary(Source, "ShowStartupTip", true);
                InstallDate = Utility.ReadDictionary(Source, "InstallDate", "");
                LastConnectionDateOnDevice = Utility.ReadDictionary(Source, "LastConnectionDateOnDevice", "");
                LastConnectionDateOnServer = Utility.ReadDictionary(Source, "LastConnectionDateOnServer", "");


                // The unlock state defaults to false, method 0 and an empty date.
                IsUnlocked = Utility.ReadDictionary(Source, "IsUnlocked", false);
                UnlockMethod = Utility.ReadDictionary(Source, "UnlockMethod", 0);
                UnlockDate = Utility.ReadDictionary(Source, "UnlockDate", "");

                TrialStartDate = Utility.ReadDictionary(Source, "TrialStartDate", "");
                TrialEndDate = Utility.ReadDictionary(Source, "TrialEndDate", "");
                // The colour scheme is stored by name, with "Light" as the default.
                SelectedColorScheme = Utility.ReadDictionary(Source, "SelectedColorScheme", "Light");
                UploadFirstPingAsReport = Utility.ReadDictionary(Source, "UploadFirstPingAsReport", false);
                PurchasePayloadUploaded = Utility.ReadDictionary(Source, "PurchasePayloadUploaded", false);
                PurchasePayload = Utility.ReadDictionary(Source, "PurchasePayload", "");
                FirstPingUploaded = Utility.ReadDictionary(Source, "FirstPingUploaded", false);
                FirstPingPayload = Utility.ReadDictionary(Source, "FirstPingPayload", "");
                PaymentVerificationAttempts = Utility.ReadDictionary(Source, "PaymentVerificationAttempts", 0);
                PaymentDetailsUploaded = Utility.ReadDictionary(Source, "PaymentDetailsUploaded", false);
                PaymentDetailsToken = Utility.ReadDictionary(Source, "PaymentDetailsToken", "");
                PaymentDetails = Utility.ReadDictionary(Source, "PaymentDetails", "");
                // Read as one string and then split on a backtick, matching how ToText joined the
                // list.
                BroadcastTokens = Utility.ListFromString(Utility.ReadDictionary(Source, "BroadcastTokens", ""), "`");
                // Read as text with a "0" default and converted with double.Parse, which throws on
                // text it cannot parse.
                TotalLogDays = double.Parse(Utility.ReadDictionary(Source, "TotalLogDays", "0"));
                DisabledVersion = Utility.ReadDictionary(Source, "DisabledVersion", "");
                HasViewedDemo = Utility.ReadDictionary(Source, "HasViewedDemo", false);
                AppIDData = Utility.ReadDictionary(Source, "AppIDData", "");
                ClipboardSaveData = Utility.ReadDictionary(Source, "ClipboardSaveData", "");
                PingTokenData = Utility.ReadDictionary(Source, "PingTokenData", "");


                // Both panel heights default to 0.
                EditPanelPotriatHeight = Utility.ReadDictionary(Source, "EditPanelPotriatHeight", 0);
                EditPanelLandscapeHeight = Utility.ReadDictionary(Source, "EditPanelLandscapeHeight", 0);


                // Defaults to SimplySupported. The cast accepts any integer that was stored.
                DefaultBeamType = (Beam.Types)Utility.ReadDictionary(Source, "DefaultBeamType", (int)Beam.Types.SimplySupported);
                DefaultBeamNamePrefix = Utility.ReadDictionary(Source, "DefaultBeamNamePrefix", "Beam");
                // The decimal defaults are written as M literals so they need no conversion from
                // double.
                DefaultBeamBreadth = Utility.ReadDictionary(Source, "DefaultBeamBreadth", 300M);
                DefaultBeamDepth = Utility.ReadDictionary(Source, "DefaultBeamDepth", 600M);
                DefaultUnitWeight = Utility.ReadDictionary(Source, "DefaultUnitWeight", 24M);
                DefaultSpanLength = Utility.ReadDictionary(Source, "DefaultSpanLength", 5M);
                DefaultNoOfSpans = Utility.ReadDictionary(Source, "DefaultNoOfSpans", 1);
                // The live-load selection is cast back to Beam.LiveLoading.LiveLoads, defaulting
                // to UserDefined.
                DefaultLiveLoadSelection = (Beam.LiveLoading.LiveLoads)Utility.ReadDictionary(Source, "DefaultLiveLoadSelection", (int)Beam.LiveLoading.LiveLoads.UserDefined);
                DefaultLiveLoadValue = Utility.ReadDictionary(Source, "DefaultLiveLoadValue", 1M);
                DefaultYoungsModulus = Utility.ReadDictionary(Source, "DefaultYoungsModulus", 200000000M);
                DefaultMomentOfInertia = Utility.ReadDictionary(Source, "DefaultMomentOfInertia", 0.0001M);
                DefaultCrossSectionalArea = Utility.ReadDictionary(Source, "DefaultCrossSectionalArea", 1M);
                // Defaults to ConjugateGradient when the key is missing.
                DefaultAnalysisMethod = (MatrixSolver.MatrixSolutionMethods)Utility.ReadDictionary(Source, "DefaultAnalysisMethod", (int)MatrixSolver.MatrixSolutionMethods.ConjugateGradient);
                AutoGenerateLoadcases = Utility.ReadDictionary(Source, "AutoGenerateLoadcases", true);

                // Precision defaults to 2; unit type and report options follow.
                Precision = Utility.ReadDictionary(Source, "Precision", 2);
                Units = (UnitTypes)Utility.ReadDictionary(Source, "Units", (int)UnitTypes.Metric);
                ShowSpanValuesInReports = Utility.ReadDictionary(Source, "ShowSpanValuesInReports", true);
                AutoHideLoadcaseToggler = Utility.ReadDictionary(Source, "AutoHideLoadcaseToggler", true);
                LoadcaseTogglerDelaySecs = Utility.ReadDictionary(Source, "LoadcaseTogglerDelaySecs", 6);
                ShowLoadcaseTitleInDrawing = Utility.ReadDictionary(Source, "ShowLoadcaseTitleInDrawing", false);
                // The export settings use a float scale default of 2 and an integer curve default
                // of 20.
                ExportScaleFactor = Utility.ReadDictionary(Source, "ExportScaleFactor", 2f);
                ExportCurveQuality = Utility.ReadDictionary(Source, "ExportCurveQuality", 20);
                ShowViewerOptions = Utility.ReadDictionary(Source, "ShowViewerOptions", true);
                ShowDeflectionAndSlope = Utility.ReadDictionary(Source, "ShowDeflectionAndSlope", true);
                ShowTips = Utility.ReadDictionary(Source, "ShowTips", true);


                // Drawing defaults for deflection and support display.
                DRAWING_DEFLECTION_SCALE = Utility.ReadDictionary(Source, "DRAWING_DEFLECTION_SCALE", 0.25f);
                DRAWING_SHOW_DEFLECTION = Utility.ReadDictionary(Source, "DRAWING_SHOW_DEFLECTION", true);
                DRAWING_SHOW_MAX_DEFLECTION = Utility.ReadDictionary(Source, "DRAWING_SHOW_MAX_DEFLECTION", true);

                DRAWING_SHOW_SUPPORT_RXNS = Utility.ReadDictionary(Source, "DRAWING_SHOW_SUPPORT_RXNS", true);
                DRAWING_INVERT_AXIS = Utility.ReadDictionary(Source, "DRAWING_INVERT_AXIS", false);
                // Reads the DRAWING_AUTOSIZE_SUPPORTS key into DRAWING_AUTOSIZE, mirroring ToText.
                DRAWING_AUTOSIZE = Utility.ReadDictionary(Source, "DRAWING_AUTOSIZE_SUPPORTS", true);
                DRAWING_SUPPORT_SIZE = Utility.ReadDictionary(Source, "DRAWING_SUPPORT_SIZE", 1f);
                DRAWING_SHOW_BMD = Utility.ReadDictionary(Source, "DRAWING_SHOW_BMD", true);
                DRAWING_SHOW_SFD = Utility.ReadDictionary(Source, "DRAWING_SHOW_SFD", true);
                // Plot size, drop and spacing are read as floats with their own defaults.
                DRAWING_PLOT_SIZE = Utility.ReadDictionary(Source, "DRAWING_PLOT_SIZE", 1.25f);
                DRAWING_PLOT_DROP = Utility.ReadDictionary(Source, "DRAWING_PLOT_DROP", 2f);
                DRAWING_PLOT_SPACING = Utility.ReadDictionary(Source, "DRAWING_PLOT_SPACING", 0.25f);


                // Defaults for nodes, uniformly distributed loads and spot loads.
                DRAWING_SHOW_NODES = Utility.ReadDictionary(Source, "DRAWING_SHOW_NODES", true);
                DRAWING_NODE_SIZE = Utility.ReadDictionary(Source, "DRAWING_NODE_SIZE", 0.1f);
                DRAWING_UDL_SIZE = Utility.ReadDictionary(Source, "DRAWING_UDL_SIZE", 1f);
                DRAWING_CURVED_DL_STYLE = Utility.ReadDictionary(Source, "DRAWING_CURVED_DL_STYLE", false);
                DRAWING_SPOTLOAD_SIZE = Utility.ReadDictionary(Source, "DRAWING_SPOTLOAD_SIZE", 1f);


                // Text size and drop defaults.
                DRAWING_TEXT_SIZE = Utility.ReadDictionary(Source, "DRAWING_TEXT_SIZE", 0.25f);
                DRAWING_TEXT_DROP = Utility.ReadDictionary(Source, "DRAWING_TEXT_DROP", 0.5f);


                // Dimension display defaults. The load dimension style is cast from int and
                // defaults to All.
                DRAWING_SHOW_DIM = Utility.ReadDictionary(Source, "DRAWING_SHOW_DIM", true);
                DRAWING_DIM_SIZE = Utility.ReadDictionary(Source, "DRAWING_DIM_SIZE", 0.5f);
                DRAWING_DIM_DROP = Utility.ReadDictionary(Source, "DRAWING_DIM_DROP", 2.5f);
                DRAWING_LOAD_DIMSTYLE = (LoadDimensionStyles)Utility.ReadDictionary(Source, "DRAWING_LOAD_DIMSTYLE", (int)LoadDimensionStyles.All);


                // Matrix display defaults: element precision 3, and the bracket, label, title and
                // highlight options all on.
                MATRIX_ELEMENT_PRECISION = Utility.ReadDictionary(Source, "MATRIX_ELEMENT_PRECISION", 3);
                MATRIX_CELL_SPACING = Utility.ReadDictionary(Source, "MATRIX_CELL_SPACING", 1f);
                MATRIX_SHOW_BRACKETS = Utility.ReadDictionary(Source, "MATRIX_SHOW_BRACKETS", true);
                MATRIX_SHOW_LABEL = Utility.ReadDictionary(Source, "MATRIX_SHOW_LABEL", true);
                MATRIX_SHOW_TITLE = Utility.ReadDictionary(Source, "MATRIX_SHOW_TITLE", true);
                MATRIX_HIGHLIGHT_NON_ZERO = Utility.ReadDictionary(Source, "MATRIX_HIGHLIGHT_NON_ZERO", true);
            }
        }
    }

}
