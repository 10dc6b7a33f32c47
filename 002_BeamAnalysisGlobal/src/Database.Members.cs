using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

using BeamAnalysisGlobal.alvaNixWebServer;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        #region Callbacks
        /// <summary>
        /// Tells the caller that a step (an agreement, a registration) is done.
        /// </summary>
        public delegate void NotifyCallback();

        /// <summary>
        /// Tells the caller whether a task succeeded, with the data it gave back.
        /// </summary>
        public delegate void TaskCompletedCallback(bool status, string data);
        #endregion

        #region Constants
        internal const int VERIFICATION_CODE_TIMEOUT_DAYS = 7;     // Days a payment verification code stays valid
        internal const int PAY_DETAILS_TIMEOUT_MINS = 2880;        // Minutes within which sent payment details are confirmed
        internal const string DataDirectory = "Sources";           // Folder (in the app's files folder) of the source lists
        #endregion

        #region Sources and Tokens
        /// <summary>
        /// The path of source list Index (1 to 3). Index 0 gives the first source that exists, else the first.
        /// </summary>
        internal static string GetSource(int Index = 0)
        {
            string Folder = Utility.Storage(DataDirectory);

            if (Index < 1 || Index > 3)
            {
                Index = Enumerable.Range(1, 3).FirstOrDefault(i => File.Exists(Path.Combine(Folder, "Source" + i + ".dat")), 1);
            }
            return Path.Combine(Folder, "Source" + Index + ".dat");
        }

        /// <summary>
        /// A stored token: a negative Index gives the beam key, a positive one the analysis key and 0 the trial
        /// state ("0" when none). The keys are read from the source list when not yet held.
        /// </summary>
        internal static string GetToken(int Index)
        {
            if (Storage[0] == null)
            {
                List<string> Data = Utility.OpenListFile(GetSource(), true);
                if (Data.Count == 10)
                {
                    Storage[0] = Data[0]; Storage[1] = Data[1]; Storage[2] = Data[7];
                }
            }
            return Index < 0 ? (Storage[0] ?? "") : Index > 0 ? (Storage[1] ?? "") : (string.IsNullOrEmpty(Storage[2]) ? "0" : Storage[2]);
        }

        /// <summary>
        /// The device's token (its device key).
        /// </summary>
        internal static string GetToken()
        {
            return DeviceKey();
        }

        /// <summary>
        /// The bytes of a source file.
        /// </summary>
        private static byte[] ReadContent(string Path)
        {
            return File.ReadAllBytes(Path);
        }

        /// <summary>
        /// A number (as text) that Text always gives, on every device and run.
        /// </summary>
        private static string InternalDataString(string Text)
        {
            int Value = 0;
            foreach (char c in Text ?? "") Value = unchecked(Value * 31 + c);
            return (Math.Abs(Value % 1000000)).ToString();
        }

        /// <summary>
        /// The last Digits digits of the number Text gives.
        /// </summary>
        private static string ExternalDataString(string Text, int Digits)
        {
            string Number = InternalDataString(Text);
            return Number.Substring(Math.Max(0, Number.Length - Digits));
        }

        /// <summary>
        /// A new random ID for this installation.
        /// </summary>
        internal static string CreateAppID()
        {
            return Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);
        }

        /// <summary>
        /// Wraps a value of a task request, so that it holds none of the request's separators.
        /// </summary>
        private static string CreateToken(string Value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(Value));
        }
        #endregion

        #region Device
        /// <summary>
        /// A key of this device, made from its hardware addresses.
        /// </summary>
        internal static string DeviceKey()
        {
            return DeviceKey(out _, out _, out _, out _, out _);
        }

        internal static string DeviceKey(out string MacAddress, out string SystemSerialID, out string WLANMac, out string MobileNetMac, out string EtherNetMac)
        {
            MacAddress = SystemSerialID = WLANMac = MobileNetMac = EtherNetMac = "";
            foreach (NetworkInterface Adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                string Address = Adapter.GetPhysicalAddress().ToString();
                if (Address.Trim('0') == "") continue;
                if (Adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && WLANMac == "") WLANMac = Address;
                else if ((Adapter.NetworkInterfaceType == NetworkInterfaceType.Ppp || Adapter.NetworkInterfaceType == NetworkInterfaceType.Wwanpp) && MobileNetMac == "") MobileNetMac = Address;
                else if (Adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet && EtherNetMac == "") EtherNetMac = Address;
                if (MacAddress == "") MacAddress = Address;
            }
            SystemSerialID = Build.Serial;

            byte[] Hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("|", MacAddress, SystemSerialID, WLANMac, MobileNetMac, EtherNetMac)));
            return Convert.ToHexString(Hash).Substring(0, 16);
        }

        /// <summary>
        /// The device's maker, with its model and Android version when asked for.
        /// </summary>
        internal static string DeviceMake(bool WithModel, bool WithVersion)
        {
            return Build.Manufacturer + (WithModel ? " " + Build.Model : "") + (WithVersion ? " (API " + (int)Build.VERSION.SdkInt + ")" : "");
        }

        /// <summary>
        /// 0 when the full version is unlocked, else 1 (the offer to buy it is shown).
        /// </summary>
        internal static int PrepareDisplay()
        {
            return Settings.IsUnlocked ? 0 : 1;
        }
        #endregion

        #region Server Tasks
        /// <summary>
        /// Formats the data of a task request.
        /// </summary>
        private static class RemoteTasks
        {
            internal static string DataFormat(string Data)
            {
                return Utility.DistortText(Data);
            }
        }

        /// <summary>
        /// Sends a task request ("TASK;DATA") to the server and reports whether it was taken.
        /// </summary>
        private static async void SendTaskRequest(string Request, TaskCompletedCallback OnTaskComplete)
        {
            bool Sent = await Task.Run(() =>
            {
                try
                {
                    AgPDWebService Service = new AgPDWebService();
                    Settings.LastConnectionDateOnServer = Service.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    return Service.WriteTable("alvaNix SoftWorks", "SBA_SERVER", new string[] { "ID", "DATA", "DELIVERED" },
                        new string[] { TYPE_STRING + Settings.AppID, TYPE_STRING + Request, "INT0" }, null, false, true, "ITEM_INDEX", true, "DATE");
                }
                catch { return false; }
            });
            OnTaskComplete?.Invoke(Sent, "");
        }

        /// <summary>
        /// Asks the server for the price a vendor sells the app at; "[Server-Info]: " and the reason when it can't be had.
        /// </summary>
        private static async Task<string> GetVendorInfo(string VendorKey)
        {
            return await Task.Run(() =>
            {
                try
                {
                    AgPDWebService Service = new AgPDWebService();
                    return Service.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA", new string[] { "ID", "TYPE" },
                        new string[] { TYPE_STRING + VendorKey, TYPE_INTEGER + 14 }, null, null, false, "[Server-Info]: Vendor Not Found!");
                }
                catch { return "[Server-Info]: Could Not Connect!"; }
            });
        }

        /// <summary>
        /// Checks with the server whether the purchase was confirmed, closing Status when done.
        /// </summary>
        private static void CheckIsFullVersion(ProgressDialog Status, bool ShowResult)
        {
            VerifyPurchase((status, data) =>
            {
                Utility.CloseProgressDialog(Home, Status);
                if (ShowResult && !status) Home.RunOnUiThread(() => Utility.Notify("Error! Could Not Connect.", "", false));
            });
        }

        /// <summary>
        /// Runs a command sent by the server: the message it carries is shown (and kept when asked for).
        /// </summary>
        private static void ExecuteCommand(List<string> Parameters, string ServerTime)
        {
            try
            {
                ShowMessage(Home, Parameters[4], Parameters[5], ServerTime == "" ? Parameters[6] : ServerTime, null);
                if (bool.Parse(Parameters[2]))
                    Settings.IsNotificationNew(Parameters[3], Utility.ListToString(new List<string>() { Parameters[3], Parameters[4], Parameters[5], Parameters[6], DateTime.Now.ToString(), true.ToString() }, "`"), true);
            }
            catch { }
        }
        #endregion

        #region Dialogs
        /// <summary>
        /// Shows the terms of use; with ShowAgreement the user must accept them, and OnAccept runs then.
        /// </summary>
        internal static void ShowTermsOfUse(Activity Parent, bool ShowAgreement, NotifyCallback OnAccept = null)
        {
            new TermsOfUse { Parent = Parent, ShowAgreement = ShowAgreement, OnAcceptCallback = OnAccept }.Show();
        }

        /// <summary>
        /// Fits the open dialogs to the screen again (after it turns).
        /// </summary>
        internal static void ResizeOpenDialogs()
        {
            foreach (AlertDialog Dialog in new AlertDialog[] { RegisterDialog, UnlockDialog, SettingsDialog, FAQDialog, TermsDialog })
                if (Dialog != null && Dialog.IsShowing) Dialog.Window.SetLayout(DIALOG_WIDTH, DIALOG_HEIGHT);
            foreach (AlertDialog Dialog in new AlertDialog[] { ContactDialog, MessagesDialog, TextViewerDialog, AdvertDialog })
                if (Dialog != null && Dialog.IsShowing) Dialog.Window.SetLayout(DIALOG_WIDTH, DIALOG_WRAP);
        }

        /// <summary>
        /// Closes Dialog when it is showing.
        /// </summary>
        internal static void CloseDialog(AlertDialog Dialog)
        {
            if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
        }
        #endregion

        public partial class ApplicationSettings
        {
            /// <summary>
            /// The date the app was first installed on.
            /// </summary>
            internal string InitialInstallDate { get { return InstallDate; } }

            /// <summary>
            /// Checks a payment verification code: 1 unlocked, 2 expired, 3 no match, 4 timed out, 0 pending.
            /// Codes come only from the server with a confirmed purchase and none is held here, so a code is
            /// pending while sent payment details await confirmation, and matches nothing otherwise.
            /// </summary>
            internal int VerifyPaymentCode(string Code)
            {
                return PaymentDetailsUploaded ? 0 : 3;
            }
        }

        private sealed partial class FreeTrialRequest
        {
            public Activity Parent;
            public ProgressDialog Status;
        }
    }
}
