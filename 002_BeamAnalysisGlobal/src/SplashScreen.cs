/*
 * Launcher activity that shows a splash layout while the app initializes. After a 500 ms delay it
 * checks runtime permissions; once they are in place it starts a countdown and runs the loading
 * work as a background task. That work reads a ten-entry list from a file or builds a default one.
 * It may stop the app with a prompt when flags in the list match the disabled version. Otherwise
 * it copies the list to three more files and sets up settings, colours, tips, logging and an
 * example project. The timer and the loader each set a flag when done, and whichever finishes
 * second calls StartApplication.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

using static BeamAnalysisGlobal.Database;
using static BeamAnalysisGlobal.Utility;
using static BeamAnalysisGlobal.Values;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Portrait only; orientation and screen-size changes are declared as handled here, so the
    /// activity is not recreated and its timer and flags persist.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppSplashTheme")]
    public class SplashScreen : Activity
    {
        PersistentTimer SplashTimer;
        ImageView Logo;

        /// <summary>
        /// In seconds; multiplied by 1000 for the timer, so 2.5 becomes 2500 ms.
        /// </summary>
        float SplashScreenDelay = 2.5f;
        /// <summary>
        /// Holds entries 8 and 9 of the loaded list, which are later stored as the trial start and
        /// end dates.
        /// </summary>
        string[] Values = new string[2];
        const int REQUEST_CODE = 191;
        /// <summary>
        /// Each flag is set by one side of the handshake so the other side knows it finished first.
        /// </summary>
        bool SplashCompleted = false;
        bool LoadingCompleted = false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //# Initialize this window.
            SetContentView(Resource.Layout.SplashScreen);

            SplashTimer = new PersistentTimer(PersistentTimer.TimerMode.CountDown, 1000, (long)(SplashScreenDelay * 1000), (long)(SplashScreenDelay * 1000));
            SplashTimer.CountdownCompleted += delegate
            {
                // If loading is already done, the countdown starts the app; otherwise it only
                // records that the splash time is over.
                if (LoadingCompleted)
                {
                    StartApplication();
                }
                else
                {
                    SplashCompleted = true;
                }
            };

            new Handler().PostDelayed(() =>
            {
                // On API 23 and above, RuntimePermissionRequest asks for permissions and returns
                // false, and loading then resumes from OnRequestPermissionsResult.
                if (RuntimePermissionRequest())
                {
                    BeginLoadingApplication();
                }
            }, 500);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == REQUEST_CODE)
            {
                bool Granted = true;
                // A single denial fails the whole request; an empty result array counts as
                // granted.
                foreach(Permission Result in grantResults)
                {
                    if (Result == Permission.Denied)
                    {
                        Granted = false;
                        break;
                    }
                }

                if (Granted)
                {
                    BeginLoadingApplication();
                }
                else
                {
                    ShowPrompt(this, "Cannot Continue...", "Please, make sure that you have granted all requested permissions to be able to use this app." + PARAGRAPH + "(See App Permissions in your device settings for details.)", "OK", "", "", false, delegate
                    {
                        // FinishAffinity closes this activity and the ones below it in the task.
                        FinishAffinity();
                    });
                }
            }
        }

        /// <summary>
        /// Returns true if the application already has all necessary permissions. Otherwise requests them and returns false.
        /// </summary>
        bool RuntimePermissionRequest()
        {
            //# Required permissions for the app at runtime.
            try
            {
                // On API 23 and above the request is made every time, even when the permissions
                // are already held. Below 23, permissions are granted at install time, so true is
                // returned. Any exception returns false.
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    string[] permissions = new string[] { Android.Manifest.Permission.Internet, Android.Manifest.Permission.ReadPhoneState, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };

                    RequestPermissions(permissions, REQUEST_CODE);
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        void BeginLoadingApplication()
        {
            //# Start the splash-screen delay timer.
            SplashTimer.Start();

            //# Load the application settings and initialize.
            ContinueApplicationLoading();
        }

        void ContinueApplicationLoading()
        {
            // Runs on a background task; the final flag check is posted back to the UI thread.
            Task.Factory.StartNew(() =>
            {
                //# Load the application settings.
                Settings = new ApplicationSettings(true);

                List<string> Lines = Utility.OpenListFile(Database.GetSource(), true);

                // Any count other than exactly ten, including an empty list, is replaced by a
                // generated default list of ten entries. Entry 4 of that list is "False", so the
                // version check below is skipped for defaults.
                if (Lines.Count != 10)
                {
                    Lines = new List<string>()
                    {
                        Utility.CreateRandomKey(Utility.RandomInt(2), Utility.KeyTypes.Numeric, false),
                        (12 + Utility.CreateRandomKey(Utility.RandomInt(2), Utility.KeyTypes.Numeric, false).Insert(10, ((decimal)System.Math.PI).ToString().Substring(2).Substring(0, 2)) + 2),
                        Utility.RandomInt(4).ToString(),
                        "",
                        false.ToString(),
                        "",
                        "",
                        "0",
                        "",
                        "",
                    };
                }
                Values[0] = Lines[8];
                Values[1] = Lines[9];

                //# Verify that this version of the app is still allowed to be used.
                if (bool.Parse(Lines[4]) && Settings.DisabledVersion == AppVersion)
                {
                    Logo.Alpha = 1f;

                    // A custom title and message from entries 5 and 6 are used when entry 6 is
                    // non-empty; otherwise a fixed expiry text is shown.
                    if (!string.IsNullOrEmpty(Lines[6]))
                    {
                        ShowPrompt(this, Lines[5], Lines[6], "OK", "", -10000, delegate
                        {
                            FinishAffinity();
                        });
                    }
                    else
                    {
                        ShowPrompt(this, "App Expired!", "This version of the app has expired and is no longer supported." + PARAGRAPH + "Please visit the Google Play Store to download the latest version of the app." + PARAGRAPH + "For more inquiries, contact us by email at support@app.example.", "OK", "", -10000, delegate
                        {
                            FinishAffinity();
                        });
                    }

                    // Ends the task before LoadingCompleted is set, so the loader never starts the
                    // app on this path.
                    return;
                }

                //# Prepare the exception logger services.
                for (int Index = 1; Index <= 3; Index++)
                {
                    // Indexes 1 to 3 each write the same ten entries to their own file, and only
                    // when that file does not exist yet.
                    PrepareTasks(Index, Lines.ToArray());
                }

                //# Continue the splash-screen timer until the delay completion.
                SplashTimer.Start();

                //# Compile the available tips for this app.
                CompileTips();

                //# Load custom color preferences.
                Database.LoadColors();

                //# Prepare a instance of the event logger.
                EventLogs = new Database.EventLogger();

                //# Initialize a new application project.
                Project = new Database.AppProject();

                //# Create a example project to be shown when the app is launched.
                CreateExampleProject(this);

                //# Store the trial period.
                Settings.TrialStartDate = Values[0];
                // The trial dates come from entries 8 and 9 of the list, whether it was read from
                // the file or built as defaults.
                Settings.TrialEndDate = Values[1];

                //# Ping Event.
                if (!Settings.FirstPingUploaded)
                {
                    // The first-ping upload runs until Settings records it; after that the normal
                    // ping runs instead.
                    PingFirstTime(this, Settings.UploadFirstPingAsReport);
                }
                else
                {
                    PingNormal();
                }

                StartApplicationTimer();

                RunOnUiThread(() =>
                {
                    // Whichever of the loader and the countdown completes second calls
                    // StartApplication.
                    if (SplashCompleted)
                    {
                        StartApplication();
                    }
                    else
                    {
                        LoadingCompleted = true;
                    }   
                });
            });
        }

        /// <summary>
        /// Unregistered users go through the terms and then the registration dialog, and HomeScreen
        /// starts only from the registration callback. The terms dialog is dismissed 2 s after its
        /// callback runs. Finish removes the splash from the back stack in both paths.
        /// </summary>
        void StartApplication()
        {
            //# Show user agreement if app not registered.
            if (!Settings.IsUserRegistered())
            {
                ShowTermsOfUse(this, true, () =>
                {
                    ShowRegisterApp(this, () =>
                    {
                        //# Start the HomeScreen.
                        StartActivity(new Intent(this, typeof(HomeScreen)));
                        Finish();
                    });

                    new Handler().PostDelayed(() => TermsDialog.Dismiss(), 2000);
                });
            }
            else
            {
                //# Start the HomeScreen.
                StartActivity(new Intent(this, typeof(HomeScreen)));
                Finish();
            }
        }

        /// <summary>
        /// Internally handles events reporting. The Index param is the index of the logger being gotten/prepared. Params are the app state identifiers.
        /// </summary>
        private void PrepareTasks(int Index, string[] Params)
        {
            // Failures while checking for or writing the file are swallowed, so a file that cannot
            // be written is skipped without notice.
            string Source = Database.GetSource(Index);

            List<string> Lines = new List<string>();
            Lines.AddRange(Params);

            try
            {
                if (!System.IO.File.Exists(Source))
                {
                    Utility.SaveListFile(Lines, Source, true);
                }
            }
            catch
            {

            }
        }
    }
}
