# Stand-in module manifest of the RTC folder: not the real module. The stand-in
# System.Management.Automation counts it as imported and hands the cmdlets to the Business
# Central server stand-in (stubs/bcserver/server.py).
@{ ModuleVersion = '14.0.0.0' }
