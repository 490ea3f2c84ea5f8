stand-in package Acme_Base Tools_1.0.0.0
