stand-in package Globex_Cloud Sync_1.0.0.0
