stand-in package Acme_Sales Reports_1.0.0.0
