stand-in package Microsoft_System_14.0.0.0
