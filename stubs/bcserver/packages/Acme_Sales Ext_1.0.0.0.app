stand-in package Acme_Sales Ext_1.0.0.0
