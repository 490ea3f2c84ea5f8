stand-in package Microsoft_Application_14.0.0.0
