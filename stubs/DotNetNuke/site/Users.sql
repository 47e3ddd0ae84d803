-- Stand-in for DotNetNuke's Users and UserPortals tables (SQLite; columns as the data model's
-- UserMetadata and UserPortalMetadata give them), with the seed users of portal 0.
CREATE TABLE IF NOT EXISTS Users (
	UserID INTEGER PRIMARY KEY AUTOINCREMENT,
	Username NVARCHAR(100) NOT NULL UNIQUE,
	FirstName NVARCHAR(50) NOT NULL,
	LastName NVARCHAR(50) NOT NULL,
	IsSuperUser BIT NOT NULL DEFAULT 0,
	AffiliateId INTEGER NULL,
	Email NVARCHAR(256) NULL,
	DisplayName NVARCHAR(128) NOT NULL DEFAULT '',
	UpdatePassword BIT NOT NULL DEFAULT 0,
	LastIPAddress NVARCHAR(50) NULL,
	IsDeleted BIT NOT NULL DEFAULT 0,
	CreatedByUserID INTEGER NULL,
	CreatedOnDate DATETIME NULL,
	LastModifiedByUserID INTEGER NULL,
	LastModifiedOnDate DATETIME NULL
);

CREATE TABLE IF NOT EXISTS UserPortals (
	UserId INTEGER NOT NULL,
	PortalId INTEGER NOT NULL,
	UserPortalId INTEGER PRIMARY KEY AUTOINCREMENT,
	CreatedDate DATETIME NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')),
	Authorised BIT NOT NULL DEFAULT 1,
	IsDeleted BIT NOT NULL DEFAULT 0,
	RefreshRoles BIT NOT NULL DEFAULT 0,
	UNIQUE (UserId, PortalId)
);

INSERT INTO Users (UserID, Username, FirstName, LastName, IsSuperUser, Email, DisplayName) VALUES
	(1, 'host', 'Host', 'Account', 1, 'host@localhost', 'Host'),
	(2, 'alice', 'Alice', 'Archer', 0, 'alice@localhost', 'Alice A'),
	(3, 'bob', 'Bob', 'Baker', 0, 'bob@localhost', 'Bob B'),
	(4, 'vera', 'Vera', 'Visitor', 0, 'vera@localhost', 'Vera V');

INSERT INTO UserPortals (UserId, PortalId) VALUES (2, 0), (3, 0), (4, 0);
