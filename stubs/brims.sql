-- Stand-in schema of the SQL Server database Brims (schema dbo) and of the AS400 library CFLDVFIL,
-- with the tables and columns the service's SQL names. Reloaded (empty) by setup.sh.
DROP SCHEMA IF EXISTS dbo CASCADE;
DROP SCHEMA IF EXISTS cfldvfil CASCADE;
CREATE SCHEMA dbo;
CREATE SCHEMA cfldvfil;
ALTER DATABASE brims SET search_path = dbo, public;
SET search_path = dbo, public;

CREATE TABLE Customer (Cust_ID bigint PRIMARY KEY, Cust_Name varchar(50), Cust_Pro_Len int, Cust_As_Cstr varchar(300));
CREATE TABLE Department (Dept_ID bigint PRIMARY KEY, Cust_ID bigint);
CREATE TABLE Asset (Asset_ID bigint PRIMARY KEY, Dept_ID bigint, Asset_AppName varchar(20), Asset_Phone varchar(16),
    Asset_Pin varchar(30), Asset_User varchar(30), Asset_Pswd varchar(30), Asset_BBID varchar(30));

CREATE TABLE OrderDetail (OD_ID bigint PRIMARY KEY, OD_UnitId bigint, OD_Type varchar(2), OD_Departid varchar(10),
    OD_Orderno varchar(10), OD_SeqId varchar(10), OD_Status varchar(2), OD_SubStatus varchar(2), OD_Ready_At timestamp,
    OD_Arrived timestamp, OD_Comp_Date timestamp, OD_Departed timestamp, OD_UpdateTime timestamp, OD_SendTime timestamp);
CREATE TABLE OrderSubmitItem (OSI_ID bigint PRIMARY KEY, Dept_ID bigint, OSI_Tag varchar(20), OSI_DisplayName varchar(50),
    OSI_OrderType varchar(10), OSI_DisplayValue varchar(100), OSI_SeqNo int, OSI_Mandatory varchar(1),
    OSI_ItemType varchar(10), OSI_ItemList varchar(200));
CREATE TABLE OrderSubmitData (OD_ID bigint, OSI_ID bigint, OSD_Value varchar(500), OSD_UpateTime timestamp, OSI_Tag varchar(20));
CREATE TABLE OrderPickupScan (OPS_AssetId bigint, OPS_OrderId bigint, OPS_OrderNo int, OPS_Pcs int, OPS_Wt int, OPS_Skid int,
    OPS_DesTerminal int, OPS_DesPrv varchar(2), OPS_DesCity varchar(20), OPS_Shipper varchar(30), OPS_Consignee varchar(30),
    OPS_Collect int, OPS_ScanTime bigint, OPS_yyyymmdd int, OPS_hhmmss int, OPS_Note varchar(50), OPS_Updated boolean);
CREATE TABLE OrdExtrSvcItem (OESI_ID bigint PRIMARY KEY, Cust_ID bigint, OESI_Name varchar(50), OESI_Name_Fr varchar(50),
    OESI_Type varchar(10), OESI_AddDay varchar(10), OESI_Note varchar(200), OESI_Item varchar(50), OESI_Unit varchar(20));
CREATE TABLE MockupExtrSvcItem (LIKE OrdExtrSvcItem INCLUDING ALL);
CREATE TABLE OrdExtrSvc (OD_ID bigint, OESI_ID bigint, OES_Value varchar(100), OES_AddDate timestamp, Cust_ID bigint);
CREATE TABLE UptoAS400 (UA_ID serial PRIMARY KEY, UA_TYPE varchar(20), UA_SQL text, UA_DATE timestamp);
CREATE TABLE UptoScanOrdAS400 (UA_ID serial PRIMARY KEY, UA_TYPE varchar(20), UA_Data text, UA_DATE varchar(20));

CREATE TABLE DailyLogType (DLT_ID bigint PRIMARY KEY, Cust_ID bigint, DLT_Name varchar(50), DLT_Name_Fr varchar(50),
    DLT_Status varchar(2), DLT_Note varchar(200));
CREATE TABLE DailyLog (DL_ID serial PRIMARY KEY, DL_Pin varchar(16), DL_User varchar(16), DL_Name varchar(30), DL_App int,
    DL_Type int, DL_Mode int, DL_Day varchar(8), DL_Stamp timestamp, DL_AddDate timestamp, DL_Note varchar(200));
CREATE TABLE ParaMng (Cust_ID bigint PRIMARY KEY, PM_GPSSendTime varchar(10), PM_GPSCaptureTime varchar(10),
    PM_Push_Service varchar(10), PM_SendDataWithGPS varchar(10), PM_History_Ord varchar(10), PM_History_Msg varchar(10),
    PM_History_Log varchar(10), PM_Pic_Num varchar(10), PM_OrdUp_Mth varchar(10), PM_OrdScanCube varchar(10),
    PM_OrdScanCubeData varchar(100));

CREATE TABLE DeviceData (Asset_ID varchar(20), Type varchar(20), DataId varchar(50), AddDate varchar(20), DataVal varchar(500));
CREATE TABLE DevHist (Asset_ID bigint, Pin varchar(64), Token varchar(100), LastUpdate timestamp, Status int);
CREATE TABLE MngToken (Asset_ID bigint, Token varchar(100));

CREATE TABLE ShortMessageMng (ID bigint PRIMARY KEY, Phone varchar(200), Email varchar(100), Body varchar(500), Url varchar(100));
CREATE TABLE SelectItemMng (List_Id int, Data_Nm varchar(20), Name_En varchar(50), Name_Fr varchar(50));
CREATE TABLE SmsRecord (ID serial PRIMARY KEY, Asset_ID bigint, Asset_Phone varchar(16), NoticeCnt int, NoticeType varchar(20),
    NoticeInfo varchar(500), AddDate timestamp, NoticeStatus varchar(50), UpdateDate timestamp);
-- SmsCode reads the new ID from ExecuteScalar on its INSERT, as a SQL Server trigger selecting SCOPE_IDENTITY gives it
CREATE RULE SmsRecordId AS ON INSERT TO SmsRecord DO ALSO SELECT currval('smsrecord_id_seq') AS ID;

CREATE TABLE InspectionItem (InspItem_ID bigint PRIMARY KEY, ItemName varchar(50), IncludeTrailer boolean);
CREATE TABLE InspectionData (InspItem_ID varchar(20), Asset_ID varchar(20), Record_UtcTime varchar(20), Record_DateTime varchar(20),
    Location varchar(100), Loc_Lat varchar(14), Loc_Long varchar(14), Truck_Maker varchar(30), Truck_Plate varchar(20),
    Odometer_Read varchar(20), Defect_Truck varchar(200), Repair_Truck varchar(200), Trailer1_Plate varchar(20),
    Trailer2_Plate varchar(20), Defect_Trailer1 varchar(200), Repair_Trailer1 varchar(200), Defect_Trailer2 varchar(200),
    Repair_Trailer2 varchar(200));
CREATE TABLE InspectionHx (InspItem_ID varchar(20), Asset_ID varchar(20), InspHx_Type varchar(1), InspHx_UtcTime varchar(23),
    InspHx_LocTime varchar(20), Loc_Lat varchar(14), Loc_Long varchar(14), Trailer_No varchar(12), Insp_Status varchar(10),
    Insp_Note varchar(200));

CREATE TABLE WtData (Cust_ID varchar(20), WT_Phone varchar(16), WT_Guid varchar(50), WT_ProNo varchar(16), WT_Pcs varchar(10),
    WT_Skid varchar(10), WT_Wgt varchar(10), WT_Terminal varchar(10), WT_User varchar(30), WT_Status varchar(10),
    WT_AddDate varchar(8), WT_AddTime varchar(6));
CREATE TABLE DocCapture (DC_ID serial PRIMARY KEY, Asset_ID bigint, DC_Date timestamp, DC_Type varchar(20), DC_Url varchar(300),
    DC_Note varchar(100), DC_Unit varchar(100));
CREATE TABLE Mockup (ProNo varchar(16), Exception varchar(10), Notes varchar(200), Receiver varchar(30), AddDate varchar(8),
    AddTime varchar(6), SignPath varchar(150), CId varchar(16), CellNo varchar(16), ExtraData varchar(300),
    ArriveTime varchar(6), DepartTime varchar(6));
CREATE TABLE MockupExtraData (ProNo varchar(16), CellNo varchar(16), ExtraData varchar(200), AddDate varchar(8), AddTime varchar(6));

-- AS400 track and trace: pro bill headers and their detail lines
CREATE TABLE cfldvfil.FRP001 (FHOT varchar(3), FHPRO varchar(10), FHRT varchar(5), FHDT varchar(5), FHDC varchar(1),
    FHSHNM varchar(30), FHCONM varchar(30), FHPCS int, FHWGT int);
CREATE TABLE cfldvfil.FRP002 (FDOT varchar(3), FDPRO varchar(10), FDPCS int, FDHAZ varchar(1), FDDES varchar(50), FDWGT int);
