stand-in package Acme_Base Tools_1.3.0.0
