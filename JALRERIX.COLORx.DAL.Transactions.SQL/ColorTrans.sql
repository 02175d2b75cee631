-- Tables read and written by JALRERIX.COLORx.DAL.Transactions.SQL (SQL Server).
CREATE TABLE JobColor (
    JobColor_Id          int            NOT NULL PRIMARY KEY,
    DispenserLog_Id      int            NULL,
    JobColor_Date        datetime       NOT NULL,
    Dispense_Date        datetime       NULL,
    JobColor_Type        nvarchar(1)    NOT NULL,
    Dispense_Quantity    int            NULL,
    Dispenser_Type       nvarchar(50)   NULL,
    Dispenser_Vendor     nvarchar(50)   NULL,
    Dispenser_Direct     bit            NOT NULL DEFAULT 0,
    JobColor_SoftwareVer nvarchar(20)   NULL,
    JobColor_MathEngine  nvarchar(20)   NULL,
    JobColor_Deleted     bit            NOT NULL DEFAULT 0,
    JobColor_Notes       nvarchar(255)  NULL,
    JobColor_TintNumber  nvarchar(20)   NULL,
    JobColor_OrderNumber nvarchar(20)   NULL,
    Company_Code         nvarchar(20)   NULL,
    Color_Number         nvarchar(30)   NULL,
    Color_Name           nvarchar(100)  NULL,
    Product_Code         nvarchar(30)   NULL,
    Base                 nvarchar(10)   NULL,
    Size                 nvarchar(10)   NULL,
    Revision_Text        nvarchar(20)   NULL,
    Formulated           bit            NOT NULL DEFAULT 0,
    Indicators           nvarchar(255)  NULL,
    DeltaE               decimal(9,4)   NULL,
    M1                   decimal(9,4)   NULL,
    M2                   decimal(9,4)   NULL,
    Contrast_Ratio       decimal(9,4)   NULL
);

CREATE TABLE JobColor_Formula (
    JobColor_Id  int           NOT NULL REFERENCES JobColor (JobColor_Id),
    Colorant     nvarchar(10)  NOT NULL,
    Gallon_Shots decimal(9,4)  NOT NULL
);

-- one row; AddRetailerNumber adds its Retailer_Number column
CREATE TABLE Settings (
    Settings_Id int NOT NULL PRIMARY KEY
);
INSERT INTO Settings (Settings_Id) VALUES (1);

CREATE TABLE Upload_Queue (
    Queue_Id          int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Retailer_Id       nvarchar(20)   NOT NULL,
    JobColor_Id       int            NOT NULL,
    DispenserLog_Id   int            NULL,
    JobColor_Date     datetime       NOT NULL,
    JobColor_Type     nvarchar(1)    NOT NULL,
    Dispense_Quantity int            NULL,
    Dispense_Date     datetime       NULL,
    Company_Code      nvarchar(20)   NULL,
    Color_Number      nvarchar(30)   NULL,
    Color_Name        nvarchar(100)  NULL,
    Product_Code      nvarchar(30)   NULL,
    Base              nvarchar(10)   NULL,
    Size              nvarchar(10)   NULL,
    Dispenser_Type    nvarchar(50)   NULL,
    Dispenser_Vendor  nvarchar(50)   NULL,
    Dispenser_Direct  bit            NOT NULL DEFAULT 0
);

CREATE TABLE Upload_Queue_Formula (
    Queue_Id     int           NOT NULL REFERENCES Upload_Queue (Queue_Id),
    Colorant     nvarchar(10)  NOT NULL,
    Gallon_Shots decimal(9,4)  NOT NULL
);
