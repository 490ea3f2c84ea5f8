-- Seed of the Business Central server stand-in: a platform-14 database with the tables and
-- columns the program reads. Base Tools <- Sales Ext <- Sales Reports are installed (each
-- depends on the one before), Label Printing is published only (its version 1.0.0.0 was
-- uninstalled), Old Connector is known only as an uninstalled app.
CREATE TABLE [Company] ([Name] TEXT);
INSERT INTO [Company] VALUES ('Acme Ltd'), ('Globex S.p.A.');
CREATE TABLE [Acme Ltd$Customer] ([No_] TEXT, [Name] TEXT);
CREATE TABLE [Globex S_p_A_$Customer] ([No_] TEXT, [Name] TEXT);
CREATE TABLE [Acme Ltd$Vendor] ([No_] TEXT, [Name] TEXT);

CREATE TABLE [$ndo$dbproperty] ([applicationversion] TEXT);
INSERT INTO [$ndo$dbproperty] VALUES ('14.0.29537.0');

CREATE TABLE [HOR Telemetry Setup$273c01ef-ee1f-4e74-8983-f0e22984460c] ([Primary Key] TEXT, [Instance ID] TEXT);
INSERT INTO [HOR Telemetry Setup$273c01ef-ee1f-4e74-8983-f0e22984460c] VALUES ('', '5f1c2a9e-7b3d-4e8f-9a61-0c2d4b6e8f10');

CREATE TABLE [NAV App] ([ID] TEXT, [Package ID] TEXT, [Name] TEXT, [Publisher] TEXT,
    [Version Major] INTEGER, [Version Minor] INTEGER, [Version Build] INTEGER, [Version Revision] INTEGER, [Package Type] INTEGER);
INSERT INTO [NAV App] VALUES
    ('2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e01', '8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c01', 'Base Tools', 'Acme', 1, 0, 0, 0, 0),
    ('2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e02', '8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c02', 'Sales Ext', 'Acme', 1, 0, 0, 0, 0),
    ('2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e03', '8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c03', 'Sales Reports', 'Acme', 1, 0, 0, 0, 0),
    ('2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e04', '8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c04', 'Label Printing', 'Globex', 2, 0, 0, 0, 0);

CREATE TABLE [NAV App Installed App] ([Package ID] TEXT, [App ID] TEXT, [Name] TEXT);
INSERT INTO [NAV App Installed App] VALUES
    ('8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c01', '2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e01', 'Base Tools'),
    ('8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c02', '2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e02', 'Sales Ext'),
    ('8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c03', '2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e03', 'Sales Reports');

CREATE TABLE [NAV App Dependencies] ([Package ID] TEXT, [ID] TEXT);
INSERT INTO [NAV App Dependencies] VALUES
    ('8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c02', '2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e01'),
    ('8a1e0c52-6d3f-4b9a-a7c1-0e2f4a6b8c03', '2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e02');

CREATE TABLE [$ndo$navappuninstalledapp] ([appid] TEXT, [name] TEXT, [publisher] TEXT, [version] TEXT);
INSERT INTO [$ndo$navappuninstalledapp] VALUES
    ('2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e04', 'Label Printing', 'Globex', '1.0.0.0'),
    ('2d8f6c1a-0b4e-4c7a-9f3e-1a2b3c4d5e05', 'Old Connector', 'Globex', '1.0.0.0');
