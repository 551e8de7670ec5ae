// Stand-in for the app's remote services: start with `--urls http://127.0.0.1:5080` (see README).
ZALREVIA.Backend.BackendHost.Build(args).Run();
