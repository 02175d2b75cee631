-- Tables read and written by JALRERIX.COLORx.DAL.Transactions.Access (Access / Jet SQL).
-- Jet runs one statement per command: run them one by one, split at the semicolons, without these comment lines.
CREATE TABLE JobColor (
    JobColor_Id          LONG NOT NULL PRIMARY KEY,
    DispenserLog_Id      LONG,
    JobColor_Date        DATETIME NOT NULL,
    Dispense_Date        DATETIME,
    JobColor_Type        TEXT(1) NOT NULL,
    Dispense_Quantity    LONG,
    Dispenser_Type       TEXT(50),
    Dispenser_Vendor     TEXT(50),
    Dispenser_Direct     YESNO NOT NULL,
    JobColor_SoftwareVer TEXT(20),
    JobColor_MathEngine  TEXT(20),
    JobColor_Deleted     YESNO NOT NULL,
    JobColor_Notes       TEXT(255),
    JobColor_TintNumber  TEXT(20),
    JobColor_OrderNumber TEXT(20),
    Company_Code         TEXT(20),
    Color_Number         TEXT(30),
    Color_Name           TEXT(100),
    Product_Code         TEXT(30),
    Base                 TEXT(10),
    Size                 TEXT(10),
    Revision_Text        TEXT(20),
    Formulated           YESNO NOT NULL,
    Indicators           TEXT(255),
    DeltaE               DOUBLE,
    M1                   DOUBLE,
    M2                   DOUBLE,
    Contrast_Ratio       DOUBLE
);

CREATE TABLE JobColor_Formula (
    JobColor_Id          LONG NOT NULL,
    Colorant             TEXT(10) NOT NULL,
    Gallon_Shots         DOUBLE NOT NULL
);

-- one row; AddRetailerNumber adds its Retailer_Number column
CREATE TABLE Settings (
    Settings_Id          LONG NOT NULL PRIMARY KEY
);
INSERT INTO Settings (Settings_Id) VALUES (1);

CREATE TABLE Upload_Queue (
    Queue_Id             COUNTER NOT NULL PRIMARY KEY,
    Retailer_Id          TEXT(20) NOT NULL,
    JobColor_Id          LONG NOT NULL,
    DispenserLog_Id      LONG,
    JobColor_Date        DATETIME NOT NULL,
    JobColor_Type        TEXT(1) NOT NULL,
    Dispense_Quantity    LONG,
    Dispense_Date        DATETIME,
    Company_Code         TEXT(20),
    Color_Number         TEXT(30),
    Color_Name           TEXT(100),
    Product_Code         TEXT(30),
    Base                 TEXT(10),
    Size                 TEXT(10),
    Dispenser_Type       TEXT(50),
    Dispenser_Vendor     TEXT(50),
    Dispenser_Direct     YESNO NOT NULL
);

CREATE TABLE Upload_Queue_Formula (
    Queue_Id             LONG NOT NULL,
    Colorant             TEXT(10) NOT NULL,
    Gallon_Shots         DOUBLE NOT NULL
);
