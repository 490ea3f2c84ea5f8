stand-in package Acme_Sales Ext_1.2.0.0
