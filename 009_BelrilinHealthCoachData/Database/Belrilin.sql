-- Stands in for the database template Belrilin.mdb (Access) that the installer shipped: the
-- tables the SQL of 009 and 002 uses, in SQLite types that read back as the Jet types
-- (INTEGER PRIMARY KEY AUTOINCREMENT = AutoNumber, INT = Long, SMALLINT = Integer, BIT = Yes/No,
-- DECIMAL = Currency, DOUBLE = Double, DATETIME = Date/Time, TEXT = Text, BLOB = OLE Object),
-- and the rows a new database needs. The OleDb stand-in runs it on a database file it creates.
BEGIN;

CREATE TABLE Patient (PatientID INTEGER PRIMARY KEY AUTOINCREMENT, PatientNo TEXT COLLATE NOCASE,
  FirstName TEXT COLLATE NOCASE, LastName TEXT COLLATE NOCASE, DOB DATETIME, HouseNumber TEXT COLLATE NOCASE,
  Street TEXT COLLATE NOCASE, City TEXT COLLATE NOCASE, State TEXT COLLATE NOCASE, Country TEXT COLLATE NOCASE,
  Zipcode TEXT COLLATE NOCASE, Telephone1 TEXT COLLATE NOCASE, Telephone2 TEXT COLLATE NOCASE,
  HeightCm INT, HeightFeet INT, HeightInch INT, Gender SMALLINT, Unit SMALLINT, TargetSystolic INT, TargetDiastolic INT,
  WeightKg DECIMAL, WeightPound DECIMAL, BMI DECIMAL, [Password] TEXT COLLATE NOCASE, UserLevel TEXT COLLATE NOCASE,
  OnlineStorageMedium TEXT COLLATE NOCASE, ProfileImage BLOB, HasLastAccessed BIT DEFAULT 0,
  HV_ApplicationID TEXT COLLATE NOCASE, HV_PersonID TEXT COLLATE NOCASE, HV_RecoedID TEXT COLLATE NOCASE,
  HV_IsProvisioned BIT DEFAULT 0, HV_Email TEXT COLLATE NOCASE,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE UserDevices (UserDeviceID INTEGER PRIMARY KEY AUTOINCREMENT, PatientID INT, DeviceId INT,
  IsSelected BIT DEFAULT 0, IsDefault BIT DEFAULT 0, UserOnDevice INT,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE Devices (DeviceId INT PRIMARY KEY, DeviceClassId INT, DeviceName TEXT COLLATE NOCASE, Unit TEXT COLLATE NOCASE,
  NoOfUserSupported INT, ImageName TEXT COLLATE NOCASE, Sequence INT, IsDeleted BIT DEFAULT 0);

CREATE TABLE DeviceClasses (DeviceClassID INT PRIMARY KEY, Name TEXT COLLATE NOCASE, ImageName TEXT COLLATE NOCASE,
  Sequence INT, IsDeleted BIT DEFAULT 0);

CREATE TABLE RoleMaster (RoleId INT PRIMARY KEY, RoleName TEXT COLLATE NOCASE, IsDeleted BIT DEFAULT 0);

CREATE TABLE UsersInRole (UserInRoleId INTEGER PRIMARY KEY AUTOINCREMENT, PatientID INT, RoleId INT, IsSelected BIT DEFAULT 0);

CREATE TABLE DeviceClassDurationSettings (DeviceClassDurationSettingId INTEGER PRIMARY KEY AUTOINCREMENT, PatientID INT,
  DeviceClassId INT, Duration TEXT COLLATE NOCASE, StartTime DATETIME, EndTime DATETIME,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE GlucoseSettings (GlucoseSettingId INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT, DisplayUnit TEXT COLLATE NOCASE,
  TargetStartValue_mmol DECIMAL, TargetEndValue_mmol DECIMAL, TargetStartValue_mgdl DECIMAL, TargetEndValue_mgdl DECIMAL,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE ASSettings (ASSettingsID INTEGER PRIMARY KEY AUTOINCREMENT, PatientID INT, GoalSteps INT, WeightPound DECIMAL,
  WeightKg DECIMAL, StrideWalkCm INT, StrideWalkFt INT, StrideWalkInch INT, StrideRunCm INT, StrideRunFt INT, StrideRunInch INT,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE Settings (SettingID INT, DateFormat TEXT COLLATE NOCASE, TimeFormat TEXT COLLATE NOCASE, MetricFormat TEXT COLLATE NOCASE,
  [Language] TEXT COLLATE NOCASE, UpdateCheck BIT DEFAULT 0, IsShowStartupGuide BIT DEFAULT 0, Vesrion TEXT COLLATE NOCASE);

CREATE TABLE OnlineStorage (ApplicationId TEXT COLLATE NOCASE, ShellURL TEXT COLLATE NOCASE, HealthServiceURL TEXT COLLATE NOCASE);

CREATE TABLE LookupMaster (LookupMasterId INT PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT COLLATE NOCASE,
  ValueFormat TEXT COLLATE NOCASE, IsDeleted BIT DEFAULT 0);

CREATE TABLE LookupDetails (LookupDetailsId INTEGER PRIMARY KEY, LookupMasterId INT, Culture TEXT COLLATE NOCASE,
  Description TEXT COLLATE NOCASE, [Value] TEXT COLLATE NOCASE, DisplayText TEXT COLLATE NOCASE, PrintText TEXT COLLATE NOCASE,
  Sequence INT, IsDefault BIT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE Medication (MedicationId INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT, MedicationName TEXT COLLATE NOCASE,
  Strength DECIMAL, StrengthUnit TEXT COLLATE NOCASE, Dose DECIMAL, DoseUnit TEXT COLLATE NOCASE, HowTaken TEXT COLLATE NOCASE,
  HowOftenTaken TEXT COLLATE NOCASE, ReasonForTaking TEXT COLLATE NOCASE, [Note] TEXT COLLATE NOCASE,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE MeasurementMedicationRef (MeasurementMedicationId INTEGER PRIMARY KEY AUTOINCREMENT, MedicationId INT,
  GlucoseMeasurementId INT, MeasurementID INT, ScaleMeasurementID INT, ASMeasurementDetailID INT, PatientId INT,
  Dose DECIMAL, DoseUnit TEXT COLLATE NOCASE, HowOftenTaken TEXT COLLATE NOCASE, CreatedDate DATETIME, IsDeleted BIT DEFAULT 0);

CREATE TABLE Measurements (MeasurementID INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT, Systolic INT, Diastolic INT,
  Pulse INT, HeartRhythmDisorder BIT, RestingIndicator BIT, MeasurementDate DATETIME, MeasurementTime DATETIME,
  Comment TEXT COLLATE NOCASE, IncludeInGraph BIT DEFAULT 0, StressLevel DOUBLE, IsAddedManually BIT DEFAULT 0,
  IsUpdatedManually BIT DEFAULT 0, DeviceId INT, DeviceClassDurationSettingId INT,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE GlucoseMeasurement (GlucoseMeasurementID INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT,
  MeasurementDate DATETIME, MeasurementTime DATETIME, SugarLevel_mgdl DECIMAL, SugarLevel_mmol DECIMAL,
  Comment TEXT COLLATE NOCASE, IncludeInGraph BIT DEFAULT 0, StressLevel INT, IsAddedManually BIT DEFAULT 0,
  IsUpdatedManually BIT DEFAULT 0, DeviceId INT, Unit TEXT COLLATE NOCASE, DeviceClassDurationSettingId INT,
  Marking SMALLINT, IsInvalidData BIT DEFAULT 0,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE ScaleMeasurement (ScaleMeasurementID INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT,
  MeasurementDate DATETIME, MeasurementTime DATETIME, WeightKg DECIMAL, WeightPound DECIMAL, BodyFatPct DECIMAL,
  BodyFatPctUpper DECIMAL, BodyFatPctLower DECIMAL, WaterPct DECIMAL, MusclePct DECIMAL, MusclePctUpper DECIMAL,
  MusclePctLower DECIMAL, BoneMassKg DECIMAL, BoneMassPound DECIMAL, BMI DECIMAL, BMRKCal INT, AMRKCal INT,
  ActivityGrade INT, WaistCircumferenceCm DECIMAL, HipCircumferenceCm DECIMAL, WHR DECIMAL, Comment TEXT COLLATE NOCASE,
  IncludeInGraph BIT DEFAULT 0, StressLevel INT, IsAddedManually BIT DEFAULT 0, IsUpdatedManually BIT DEFAULT 0, DeviceId INT,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE UserTargetWeight (TargetWeightId INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT, TargetStartDate DATETIME,
  CurrentWeight DECIMAL, CurrentWeightPound DECIMAL, TargetDate DATETIME, TargetWeightKg DECIMAL, TargetWeightPound DECIMAL,
  Comment TEXT COLLATE NOCASE,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE UserWHRManagement (UserWHRId INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT, MeasurementDate DATETIME,
  MeasurementTime DATETIME, WaistCircumferenceCm DECIMAL, HipCircumferenceCm DECIMAL, WaistCircumferenceInch DECIMAL,
  HipCircumferenceInch DECIMAL, WHR DECIMAL, Comment TEXT COLLATE NOCASE,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE ScaleDeviceProfileInfo (ScaleDeviceProfileInfoId INTEGER PRIMARY KEY AUTOINCREMENT, PatientID INT, HeightCm INT,
  DOB DATETIME, Gender INT, ActivityLevel INT, TargetWeight INT, CreatedDate DATETIME);

CREATE TABLE ASMeasurements (ASMeasurementID INTEGER PRIMARY KEY AUTOINCREMENT, PatientId INT, MeasurementDate DATETIME,
  TotalDuration INT, TotalNormalDuration INT, TotalIntensiveDuration INT, TotalSteps INT, TotalStepsWalked INT, TotalStepsRun INT,
  TotalDistanceKm DECIMAL, TotalNormalDistanceKm DECIMAL, TotalIntensiveDistanceKm DECIMAL, TotalDistanceMiles DECIMAL,
  TotalNormalDistanceMiles DECIMAL, TotalIntensiveDistanceMiles DECIMAL, StrideWalkCm INT, StrideRunCm INT, SmileLevel INT,
  DailyCalConsumption DECIMAL, FatBurntGram DECIMAL, FatBurntOunce DECIMAL, DeviceId INT,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

CREATE TABLE ASMeasurementDetails (ASMeasurementDetailID INTEGER PRIMARY KEY AUTOINCREMENT, ASMeasurementID INT, PatientId INT,
  MeasurementDate DATETIME, MeasurementTime DATETIME, NormalDuration INT, IntensiveDuration INT, StepWalked INT, StepRun INT,
  Comment TEXT COLLATE NOCASE, IncludeInGraph BIT DEFAULT 0, IsAddedManually BIT DEFAULT 0, IsUpdatedManually BIT DEFAULT 0,
  DeviceId INT,
  CreatedDate DATETIME, UpdatedDate DATETIME, DeletedDate DATETIME, Revision INT DEFAULT 0, IsDeleted BIT DEFAULT 0);

-- Jet's relationships: a patient deleted outright takes its rows along.
CREATE TRIGGER PatientDeleted AFTER DELETE ON Patient BEGIN
  DELETE FROM UserDevices WHERE PatientID = old.PatientID;
  DELETE FROM UsersInRole WHERE PatientID = old.PatientID;
  DELETE FROM DeviceClassDurationSettings WHERE PatientID = old.PatientID;
  DELETE FROM GlucoseSettings WHERE PatientId = old.PatientID;
  DELETE FROM ASSettings WHERE PatientID = old.PatientID;
  DELETE FROM Medication WHERE PatientId = old.PatientID;
  DELETE FROM MeasurementMedicationRef WHERE PatientId = old.PatientID;
  DELETE FROM Measurements WHERE PatientId = old.PatientID;
  DELETE FROM GlucoseMeasurement WHERE PatientId = old.PatientID;
  DELETE FROM ScaleMeasurement WHERE PatientId = old.PatientID;
  DELETE FROM UserTargetWeight WHERE PatientId = old.PatientID;
  DELETE FROM UserWHRManagement WHERE PatientId = old.PatientID;
  DELETE FROM ScaleDeviceProfileInfo WHERE PatientID = old.PatientID;
  DELETE FROM ASMeasurements WHERE PatientId = old.PatientID;
  DELETE FROM ASMeasurementDetails WHERE PatientId = old.PatientID;
END;

-- Vesrion equals the Version appSetting of HealthCoach.exe.config.
INSERT INTO Settings VALUES (1, 'MM/dd/yyyy', '12-hours', 'Imperial', 'en-US', 0, 0, '1.3');
INSERT INTO OnlineStorage VALUES ('', '', '');
INSERT INTO RoleMaster (RoleId, RoleName) VALUES (1, 'Admin'), (2, 'Normal');

-- Ids and names are those of Core's Enums.DeviceClassName and Enums.Devices.
-- A glucose meter's mg/dL row has the name of its mmol/L row (Unit tells them apart): the client pairs them by name.
-- Sequence is the order of the client's device-class list, which it selects by index: BP, scale, glucose, activity sensor.
INSERT INTO DeviceClasses (DeviceClassID, Name, ImageName, Sequence) VALUES
  (1, 'BloodPressure', 'BloodPressure', 1), (2, 'Glucose', 'Glucose', 3), (3, 'Scale', 'Scale', 2),
  (4, 'ActivitySensor', 'ActivitySensor', 4);
INSERT INTO Devices (DeviceId, DeviceClassId, DeviceName, Unit, NoOfUserSupported, ImageName, Sequence) VALUES
  (1, 1, 'SBM45', '', 2, 'SBM45', 1), (2, 3, 'SBF48', '', 1, 'SBF48', 2), (3, 1, 'SBM44', '', 2, 'SBM44', 3),
  (4, 1, 'BM65', '', 2, 'BM65', 4), (5, 3, 'BF100', '', 1, 'BF100', 5), (6, 3, 'BG64', '', 10, 'BG64', 6),
  (7, 2, 'GL40', 'mmol_L', 1, 'GL40', 7), (8, 2, 'GL32', 'mmol_L', 1, 'GL32', 8), (9, 2, 'GL50', 'mmol_L', 1, 'GL50', 9),
  (10, 2, 'GL44', 'mmol_L', 1, 'GL44', 10), (11, 2, 'GL40', 'mg_dL', 1, 'GL40', 11),
  (12, 2, 'GL32', 'mg_dL', 1, 'GL32', 12), (13, 2, 'GL50', 'mg_dL', 1, 'GL50', 13),
  (14, 2, 'GL44', 'mg_dL', 1, 'GL44', 14), (15, 1, 'BC58', '', 2, 'BC58', 15), (16, 4, 'AS50', '', 1, 'AS50', 16),
  (17, 1, 'BM47Connect', '', 2, 'BM47Connect', 17), (18, 1, 'BM70', '', 2, 'BM70', 18),
  (19, 1, 'PBM77_Plus_BP', '', 2, 'PBM77_Plus_BP', 19);

-- Names are those of Core's Enums.Lookup; every culture the program offers has each list, one row of it the default.
INSERT INTO LookupMaster (LookupMasterId, Name) VALUES (1, 'StrengthUnit'), (2, 'DoseUnit'), (3, 'HowTaken'),
  (4, 'DateFormat'), (5, 'TimeFormat'), (6, 'MetricFormat'), (7, 'Language');
INSERT INTO LookupDetails (LookupMasterId, Culture, [Value], DisplayText, Sequence, IsDefault) VALUES
  (1, 'en-US', 'mg', 'mg', 1, 1), (1, 'en-US', 'ml', 'ml', 2, 0),
  (2, 'en-US', 'Tablet', 'Tablet', 1, 1), (2, 'en-US', 'Drop', 'Drop', 2, 0),
  (3, 'en-US', 'Oral', 'Oral', 1, 1), (3, 'en-US', 'Injection', 'Injection', 2, 0),
  (4, 'en-US', 'MM/dd/yyyy', 'MM/dd/yyyy', 1, 1), (4, 'en-US', 'dd.MM.yyyy', 'dd.MM.yyyy', 2, 0), (4, 'en-US', 'dd/MM/yyyy', 'dd/MM/yyyy', 3, 0),
  (5, 'en-US', '12-hours', '12 hours', 1, 1), (5, 'en-US', '24-hours', '24 hours', 2, 0),
  (6, 'en-US', 'Imperial', 'Imperial', 1, 1), (6, 'en-US', 'Metric', 'Metric', 2, 0),
  (7, 'en-US', 'en-US', 'English', 1, 1), (7, 'en-US', 'de-DE', 'Deutsch', 2, 0), (7, 'en-US', 'fr-FR', 'Français', 3, 0),
  (7, 'en-US', 'it-IT', 'Italiano', 4, 0), (7, 'en-US', 'es-ES', 'Español', 5, 0),

  (1, 'de-DE', 'mg', 'mg', 1, 1), (1, 'de-DE', 'ml', 'ml', 2, 0),
  (2, 'de-DE', 'Tablet', 'Tablette', 1, 1), (2, 'de-DE', 'Drop', 'Tropfen', 2, 0),
  (3, 'de-DE', 'Oral', 'Oral', 1, 1), (3, 'de-DE', 'Injection', 'Injektion', 2, 0),
  (4, 'de-DE', 'MM/dd/yyyy', 'MM/dd/yyyy', 1, 0), (4, 'de-DE', 'dd.MM.yyyy', 'dd.MM.yyyy', 2, 1), (4, 'de-DE', 'dd/MM/yyyy', 'dd/MM/yyyy', 3, 0),
  (5, 'de-DE', '12-hours', '12 Stunden', 1, 0), (5, 'de-DE', '24-hours', '24 Stunden', 2, 1),
  (6, 'de-DE', 'Imperial', 'Imperial', 1, 0), (6, 'de-DE', 'Metric', 'Metrisch', 2, 1),
  (7, 'de-DE', 'en-US', 'English', 1, 0), (7, 'de-DE', 'de-DE', 'Deutsch', 2, 1), (7, 'de-DE', 'fr-FR', 'Français', 3, 0),
  (7, 'de-DE', 'it-IT', 'Italiano', 4, 0), (7, 'de-DE', 'es-ES', 'Español', 5, 0),

  (1, 'fr-FR', 'mg', 'mg', 1, 1), (1, 'fr-FR', 'ml', 'ml', 2, 0),
  (2, 'fr-FR', 'Tablet', 'Comprimé', 1, 1), (2, 'fr-FR', 'Drop', 'Goutte', 2, 0),
  (3, 'fr-FR', 'Oral', 'Oral', 1, 1), (3, 'fr-FR', 'Injection', 'Injection', 2, 0),
  (4, 'fr-FR', 'MM/dd/yyyy', 'MM/dd/yyyy', 1, 0), (4, 'fr-FR', 'dd.MM.yyyy', 'dd.MM.yyyy', 2, 0), (4, 'fr-FR', 'dd/MM/yyyy', 'dd/MM/yyyy', 3, 1),
  (5, 'fr-FR', '12-hours', '12 heures', 1, 0), (5, 'fr-FR', '24-hours', '24 heures', 2, 1),
  (6, 'fr-FR', 'Imperial', 'Impérial', 1, 0), (6, 'fr-FR', 'Metric', 'Métrique', 2, 1),
  (7, 'fr-FR', 'en-US', 'English', 1, 0), (7, 'fr-FR', 'de-DE', 'Deutsch', 2, 0), (7, 'fr-FR', 'fr-FR', 'Français', 3, 1),
  (7, 'fr-FR', 'it-IT', 'Italiano', 4, 0), (7, 'fr-FR', 'es-ES', 'Español', 5, 0),

  (1, 'it-IT', 'mg', 'mg', 1, 1), (1, 'it-IT', 'ml', 'ml', 2, 0),
  (2, 'it-IT', 'Tablet', 'Compressa', 1, 1), (2, 'it-IT', 'Drop', 'Goccia', 2, 0),
  (3, 'it-IT', 'Oral', 'Orale', 1, 1), (3, 'it-IT', 'Injection', 'Iniezione', 2, 0),
  (4, 'it-IT', 'MM/dd/yyyy', 'MM/dd/yyyy', 1, 0), (4, 'it-IT', 'dd.MM.yyyy', 'dd.MM.yyyy', 2, 0), (4, 'it-IT', 'dd/MM/yyyy', 'dd/MM/yyyy', 3, 1),
  (5, 'it-IT', '12-hours', '12 ore', 1, 0), (5, 'it-IT', '24-hours', '24 ore', 2, 1),
  (6, 'it-IT', 'Imperial', 'Imperiale', 1, 0), (6, 'it-IT', 'Metric', 'Metrico', 2, 1),
  (7, 'it-IT', 'en-US', 'English', 1, 0), (7, 'it-IT', 'de-DE', 'Deutsch', 2, 0), (7, 'it-IT', 'fr-FR', 'Français', 3, 0),
  (7, 'it-IT', 'it-IT', 'Italiano', 4, 1), (7, 'it-IT', 'es-ES', 'Español', 5, 0),

  (1, 'es-ES', 'mg', 'mg', 1, 1), (1, 'es-ES', 'ml', 'ml', 2, 0),
  (2, 'es-ES', 'Tablet', 'Comprimido', 1, 1), (2, 'es-ES', 'Drop', 'Gota', 2, 0),
  (3, 'es-ES', 'Oral', 'Oral', 1, 1), (3, 'es-ES', 'Injection', 'Inyección', 2, 0),
  (4, 'es-ES', 'MM/dd/yyyy', 'MM/dd/yyyy', 1, 0), (4, 'es-ES', 'dd.MM.yyyy', 'dd.MM.yyyy', 2, 0), (4, 'es-ES', 'dd/MM/yyyy', 'dd/MM/yyyy', 3, 1),
  (5, 'es-ES', '12-hours', '12 horas', 1, 0), (5, 'es-ES', '24-hours', '24 horas', 2, 1),
  (6, 'es-ES', 'Imperial', 'Imperial', 1, 0), (6, 'es-ES', 'Metric', 'Métrico', 2, 1),
  (7, 'es-ES', 'en-US', 'English', 1, 0), (7, 'es-ES', 'de-DE', 'Deutsch', 2, 0), (7, 'es-ES', 'fr-FR', 'Français', 3, 0),
  (7, 'es-ES', 'it-IT', 'Italiano', 4, 0), (7, 'es-ES', 'es-ES', 'Español', 5, 1);

COMMIT;
