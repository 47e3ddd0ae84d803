-- The live-chat module's tables for SQLite, as the data model's metadata gives them. Dates are
-- stored as local time text 'yyyy-MM-dd HH:mm:ss.fff', the form the data layer binds them in.
CREATE TABLE IF NOT EXISTS TorvaLor_LiveChat_Agents (
	PortalId INTEGER NOT NULL,
	AgentId INTEGER PRIMARY KEY AUTOINCREMENT,
	UserId INTEGER NOT NULL,
	IsLoggedIn BIT NOT NULL DEFAULT 0,
	CreatedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	ModifiedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))
);

CREATE TABLE IF NOT EXISTS TorvaLor_LiveChat_Categories (
	PortalId INTEGER NOT NULL,
	CategoryId INTEGER PRIMARY KEY AUTOINCREMENT,
	ParentCategoryId INTEGER NULL,
	Name NVARCHAR(50) NOT NULL,
	CreatedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	ModifiedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))
);

CREATE TABLE IF NOT EXISTS TorvaLor_LiveChat_Clients (
	PortalId INTEGER NOT NULL,
	ClientId INTEGER PRIMARY KEY AUTOINCREMENT,
	UserId INTEGER NULL,
	FirstName NVARCHAR(50) NULL,
	LastName NVARCHAR(50) NULL,
	Email NVARCHAR(256) NULL,
	Ip NVARCHAR(50) NULL,
	CreatedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	ModifiedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))
);

CREATE TABLE IF NOT EXISTS TorvaLor_LiveChat_Messages (
	PortalId INTEGER NULL,
	MessageId INTEGER PRIMARY KEY AUTOINCREMENT,
	SessionId INTEGER NULL,
	AgentId INTEGER NULL,
	ClientId INTEGER NULL,
	Body NTEXT NULL,
	CreatedDate DATETIME NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))
);

CREATE TABLE IF NOT EXISTS TorvaLor_LiveChat_Sessions (
	PortalId INTEGER NULL,
	SessionId INTEGER PRIMARY KEY AUTOINCREMENT,
	CategoryId INTEGER NULL,
	AgentId INTEGER NULL,
	ClientId INTEGER NULL,
	IsActive BIT NOT NULL DEFAULT 1,
	UrlReferrer NVARCHAR(512) NULL,
	Question NTEXT NULL,
	Notes NTEXT NULL,
	CreatedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	ModifiedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))
);

CREATE TABLE IF NOT EXISTS TorvaLor_LiveChat_PortalSettings (
	PortalId INTEGER NOT NULL,
	SettingName NVARCHAR(50) NOT NULL,
	SettingValue NVARCHAR(2000) NULL,
	CreatedDate DATETIME NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	ModifiedDate DATETIME NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	PRIMARY KEY (PortalId, SettingName)
);
