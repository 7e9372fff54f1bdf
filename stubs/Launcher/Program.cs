// Stand-in for the Android launcher: hands the app's assembly to the stand-in's device,
// which runs it on the console.
StandIn.Device.Run(typeof(CyroTec.UI.SplashActivity).Assembly);
