stand-in package Globex_Label Printing_2.0.0.0
