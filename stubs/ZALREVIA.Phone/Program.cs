// The phone stand-in's start: runs the app from MauiProgram as Android's MainApplication and MainActivity would (see README).
ZALREVIA.Phone.PhoneHost.Main(ZALREVIA.Core.MauiProgram.CreateMauiApp, args);
