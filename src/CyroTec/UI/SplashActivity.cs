/*
 * Launcher entry that immediately opens HomeActivity; NoHistory keeps the splash out of the back
 * stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CyroTec.UI
{
	[Activity(MainLauncher=true, Theme="@style/Barless.Splash", NoHistory=true)]
	public class SplashActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
            base.OnCreate(bundle);
            this.StartActivity(typeof(HomeActivity));
		}
	}
}
