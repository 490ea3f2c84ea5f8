stand-in package Acme_Warehouse Tools_2.0.0.0
