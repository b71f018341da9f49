-- PMS database: the masters that the lookups read and the PMS tables that the pages write.
CREATE TABLE "OfficeMaster" (
    "OfficeID" uuid PRIMARY KEY,
    "OfficeName" varchar(100) NOT NULL,
    "CompanyName" varchar(100) NOT NULL,
    "IsHeadOffice" boolean NOT NULL DEFAULT false
);

CREATE TABLE "EmployeeMaster" (
    "EmployeeID" uuid PRIMARY KEY,
    "EmployeeCode" varchar(20) NOT NULL UNIQUE,
    "EmployeeName" varchar(100) NOT NULL,
    "OfficeID" uuid NOT NULL REFERENCES "OfficeMaster",
    "EmailID" varchar(100),
    "Mobile" varchar(20)
);

CREATE TABLE "JobOrderMaster" (
    "JobOrderID" uuid PRIMARY KEY,
    "OrderCode" varchar(20) NOT NULL UNIQUE,
    "OrderName" varchar(100) NOT NULL,
    "Address" varchar(250),
    "OfficeID" uuid NOT NULL REFERENCES "OfficeMaster"
);

CREATE TABLE "MenuMaster" (
    "MenuID" uuid PRIMARY KEY,
    "MenuName" varchar(100) NOT NULL,
    "PageName" varchar(100),
    "ParentMenuID" uuid REFERENCES "MenuMaster"
);

CREATE TABLE "PMS_ProjectStagesMaster" (
    "ProjectStagesID" uuid PRIMARY KEY,
    "StageCode" varchar(20) NOT NULL,
    "StageDescription" varchar(200) NOT NULL,
    "IsImageRequired" boolean NOT NULL DEFAULT false,
    "IsVideoRequired" boolean NOT NULL DEFAULT false,
    "StageOwner" uuid NOT NULL REFERENCES "EmployeeMaster",
    "EmailID" varchar(100),
    "Mobile" varchar(20),
    "IsActive" boolean NOT NULL DEFAULT true
);

CREATE TABLE "PMS_ProjectSummary" (
    "ProjectCreationSummaryID" uuid PRIMARY KEY,
    "JobOrderID" uuid NOT NULL REFERENCES "JobOrderMaster",
    "ProjectName" varchar(200) NOT NULL,
    "ProjectOwner" uuid NOT NULL REFERENCES "EmployeeMaster",
    "StartDate" date NOT NULL,
    "EndDate" date NOT NULL,
    "TotalDays" integer NOT NULL DEFAULT 0,
    "Remarks" varchar(500),
    "CreatedBy" uuid,
    "CreatedOn" timestamp,
    "IsClosed" boolean NOT NULL DEFAULT false,
    "ClosedBy" uuid,
    "ClosedOn" timestamp
);

CREATE TABLE "PMS_ProjectStageSummary" (
    "ProjectStageSummaryID" uuid PRIMARY KEY,
    "ProjectCreationSummaryID" uuid NOT NULL REFERENCES "PMS_ProjectSummary",
    "ProjectStageID" uuid NOT NULL REFERENCES "PMS_ProjectStagesMaster",
    "Sequence" integer NOT NULL DEFAULT 0,
    "DependentOn" integer NOT NULL DEFAULT 0,
    "ProjectStageStartDate" date NOT NULL,
    "ProjectStageEndDate" date NOT NULL,
    "ProjectStageTotalDays" integer NOT NULL DEFAULT 0,
    "LastStatusDate" date,
    "LastStatus" varchar(50),
    "LastFilePath" varchar(500),
    "LastRemarks" varchar(500),
    "IsClosed" boolean NOT NULL DEFAULT false,
    "ClosedBy" uuid,
    "ClosedOn" timestamp,
    "ClosingRemarks" varchar(500)
);

CREATE TABLE "PMS_ProjectStageTeamDetail" (
    "ProjectStageTeamID" uuid PRIMARY KEY,
    "ProjectStageSummaryID" uuid NOT NULL REFERENCES "PMS_ProjectStageSummary",
    "MemberName" uuid NOT NULL REFERENCES "EmployeeMaster",
    "EmailID" varchar(100),
    "Phone" varchar(20)
);

CREATE TABLE "PMS_ProjectStageUpdate" (
    "ProjectStageUpdateID" uuid PRIMARY KEY,
    "ProjectStageSummaryID" uuid NOT NULL REFERENCES "PMS_ProjectStageSummary",
    "MemberID" uuid NOT NULL REFERENCES "EmployeeMaster",
    "StatusDate" date NOT NULL,
    "Status" varchar(50) NOT NULL,
    "Filepath" varchar(500),
    "Remarks" varchar(500)
);
