namespace Belrilin.HealthCoach.Client.Database {
    public partial class BelrilinDataSet : global::System.Data.DataSet {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars() {
            this.InitVars(true);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tableASMeasurementDetails = ((ASMeasurementDetailsDataTable)(base.Tables["ASMeasurementDetails"]));
            if ((initTable == true)) {
                if ((this.tableASMeasurementDetails != null)) {
                    this.tableASMeasurementDetails.InitVars();
                }
            }
            this.tableASMeasurements = ((ASMeasurementsDataTable)(base.Tables["ASMeasurements"]));
            if ((initTable == true)) {
                if ((this.tableASMeasurements != null)) {
                    this.tableASMeasurements.InitVars();
                }
            }
            this.tableASSettings = ((ASSettingsDataTable)(base.Tables["ASSettings"]));
            if ((initTable == true)) {
                if ((this.tableASSettings != null)) {
                    this.tableASSettings.InitVars();
                }
            }
            this.tableDeviceClassDurationSettings = ((DeviceClassDurationSettingsDataTable)(base.Tables["DeviceClassDurationSettings"]));
            if ((initTable == true)) {
                if ((this.tableDeviceClassDurationSettings != null)) {
                    this.tableDeviceClassDurationSettings.InitVars();
                }
            }
            this.tableDeviceClasses = ((DeviceClassesDataTable)(base.Tables["DeviceClasses"]));
            if ((initTable == true)) {
                if ((this.tableDeviceClasses != null)) {
                    this.tableDeviceClasses.InitVars();
                }
            }
            this.tableDevices = ((DevicesDataTable)(base.Tables["Devices"]));
            if ((initTable == true)) {
                if ((this.tableDevices != null)) {
                    this.tableDevices.InitVars();
                }
            }
            this.tableGlucoseMeasurement = ((GlucoseMeasurementDataTable)(base.Tables["GlucoseMeasurement"]));
            if ((initTable == true)) {
                if ((this.tableGlucoseMeasurement != null)) {
                    this.tableGlucoseMeasurement.InitVars();
                }
            }
            this.tableGlucoseSettings = ((GlucoseSettingsDataTable)(base.Tables["GlucoseSettings"]));
            if ((initTable == true)) {
                if ((this.tableGlucoseSettings != null)) {
                    this.tableGlucoseSettings.InitVars();
                }
            }
            this.tableLookupDetails = ((LookupDetailsDataTable)(base.Tables["LookupDetails"]));
            if ((initTable == true)) {
                if ((this.tableLookupDetails != null)) {
                    this.tableLookupDetails.InitVars();
                }
            }
            this.tableLookupMaster = ((LookupMasterDataTable)(base.Tables["LookupMaster"]));
            if ((initTable == true)) {
                if ((this.tableLookupMaster != null)) {
                    this.tableLookupMaster.InitVars();
                }
            }
            this.tableMeasurementMedicationRef = ((MeasurementMedicationRefDataTable)(base.Tables["MeasurementMedicationRef"]));
            if ((initTable == true)) {
                if ((this.tableMeasurementMedicationRef != null)) {
                    this.tableMeasurementMedicationRef.InitVars();
                }
            }
            this.tableMeasurements = ((MeasurementsDataTable)(base.Tables["Measurements"]));
            if ((initTable == true)) {
                if ((this.tableMeasurements != null)) {
                    this.tableMeasurements.InitVars();
                }
            }
            this.tableMedication = ((MedicationDataTable)(base.Tables["Medication"]));
            if ((initTable == true)) {
                if ((this.tableMedication != null)) {
                    this.tableMedication.InitVars();
                }
            }
            this.tableOnlineStorage = ((OnlineStorageDataTable)(base.Tables["OnlineStorage"]));
            if ((initTable == true)) {
                if ((this.tableOnlineStorage != null)) {
                    this.tableOnlineStorage.InitVars();
                }
            }
            this.tablePatient = ((PatientDataTable)(base.Tables["Patient"]));
            if ((initTable == true)) {
                if ((this.tablePatient != null)) {
                    this.tablePatient.InitVars();
                }
            }
            this.tableRoleMaster = ((RoleMasterDataTable)(base.Tables["RoleMaster"]));
            if ((initTable == true)) {
                if ((this.tableRoleMaster != null)) {
                    this.tableRoleMaster.InitVars();
                }
            }
            this.tableScaleDeviceProfileInfo = ((ScaleDeviceProfileInfoDataTable)(base.Tables["ScaleDeviceProfileInfo"]));
            if ((initTable == true)) {
                if ((this.tableScaleDeviceProfileInfo != null)) {
                    this.tableScaleDeviceProfileInfo.InitVars();
                }
            }
            this.tableScaleMeasurement = ((ScaleMeasurementDataTable)(base.Tables["ScaleMeasurement"]));
            if ((initTable == true)) {
                if ((this.tableScaleMeasurement != null)) {
                    this.tableScaleMeasurement.InitVars();
                }
            }
            this.tableSettings = ((SettingsDataTable)(base.Tables["Settings"]));
            if ((initTable == true)) {
                if ((this.tableSettings != null)) {
                    this.tableSettings.InitVars();
                }
            }
            this.tableUserDevices = ((UserDevicesDataTable)(base.Tables["UserDevices"]));
            if ((initTable == true)) {
                if ((this.tableUserDevices != null)) {
                    this.tableUserDevices.InitVars();
                }
            }
            this.tableUsersInRole = ((UsersInRoleDataTable)(base.Tables["UsersInRole"]));
            if ((initTable == true)) {
                if ((this.tableUsersInRole != null)) {
                    this.tableUsersInRole.InitVars();
                }
            }
            this.tableUserTargetWeight = ((UserTargetWeightDataTable)(base.Tables["UserTargetWeight"]));
            if ((initTable == true)) {
                if ((this.tableUserTargetWeight != null)) {
                    this.tableUserTargetWeight.InitVars();
                }
            }
            this.tableUserWHRManagement = ((UserWHRManagementDataTable)(base.Tables["UserWHRManagement"]));
            if ((initTable == true)) {
                if ((this.tableUserWHRManagement != null)) {
                    this.tableUserWHRManagement.InitVars();
                }
            }
            this.relationASMeasurementsASMeasurementDetails = this.Relations["ASMeasurementsASMeasurementDetails"];
            this.relationPatientASMeasurements = this.Relations["PatientASMeasurements"];
            this.relationPatientASSettings = this.Relations["PatientASSettings"];
            this.relationDeviceClassesDeviceClassDurationSettings = this.Relations["DeviceClassesDeviceClassDurationSettings"];
            this.relationPatientDeviceClassDurationSettings = this.Relations["PatientDeviceClassDurationSettings"];
            this.relationDeviceClassesDevices = this.Relations["DeviceClassesDevices"];
            this.relationDeviceClassDurationSettingsGlucoseMeasurement = this.Relations["DeviceClassDurationSettingsGlucoseMeasurement"];
            this.relationPatientGlucoseMeasurement = this.Relations["PatientGlucoseMeasurement"];
            this.relationPatientGlucoseSettings = this.Relations["PatientGlucoseSettings"];
            this.relationLookupMasterLookupDetails = this.Relations["LookupMasterLookupDetails"];
            this.relationASMeasurementsMeasurementMedicationRef = this.Relations["ASMeasurementsMeasurementMedicationRef"];
            this.relationGlucoseMeasurementMeasurementMedicationRef = this.Relations["GlucoseMeasurementMeasurementMedicationRef"];
            this.relationMeasurementsMeasurementMedicationRef = this.Relations["MeasurementsMeasurementMedicationRef"];
            this.relationMedicationMeasurementMedicationRef = this.Relations["MedicationMeasurementMedicationRef"];
            this.relationScaleMeasurementMeasurementMedicationRef = this.Relations["ScaleMeasurementMeasurementMedicationRef"];
            this.relationDeviceClassDurationSettingsMeasurements = this.Relations["DeviceClassDurationSettingsMeasurements"];
            this.relationPatientMeasurements = this.Relations["PatientMeasurements"];
            this.relationPatientMedication = this.Relations["PatientMedication"];
            this.relationPatientScaleDeviceProfileInfo = this.Relations["PatientScaleDeviceProfileInfo"];
            this.relationPatientScaleMeasurement = this.Relations["PatientScaleMeasurement"];
            this.relationDevicesUserDevices = this.Relations["DevicesUserDevices"];
            this.relationPatientUserDevices = this.Relations["PatientUserDevices"];
            this.relationPatientUsersInRole = this.Relations["PatientUsersInRole"];
            this.relationRoleMasterUsersInRole = this.Relations["RoleMasterUsersInRole"];
            this.relationPatientTargetWeight = this.Relations["PatientTargetWeight"];
            this.relationPatientUserWHRManagement = this.Relations["PatientUserWHRManagement"];
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.DataSetName = "BelrilinDataSet";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/BelrilinDataSet.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableASMeasurementDetails = new ASMeasurementDetailsDataTable();
            base.Tables.Add(this.tableASMeasurementDetails);
            this.tableASMeasurements = new ASMeasurementsDataTable();
            base.Tables.Add(this.tableASMeasurements);
            this.tableASSettings = new ASSettingsDataTable();
            base.Tables.Add(this.tableASSettings);
            this.tableDeviceClassDurationSettings = new DeviceClassDurationSettingsDataTable();
            base.Tables.Add(this.tableDeviceClassDurationSettings);
            this.tableDeviceClasses = new DeviceClassesDataTable();
            base.Tables.Add(this.tableDeviceClasses);
            this.tableDevices = new DevicesDataTable();
            base.Tables.Add(this.tableDevices);
            this.tableGlucoseMeasurement = new GlucoseMeasurementDataTable();
            base.Tables.Add(this.tableGlucoseMeasurement);
            this.tableGlucoseSettings = new GlucoseSettingsDataTable();
            base.Tables.Add(this.tableGlucoseSettings);
            this.tableLookupDetails = new LookupDetailsDataTable();
            base.Tables.Add(this.tableLookupDetails);
            this.tableLookupMaster = new LookupMasterDataTable();
            base.Tables.Add(this.tableLookupMaster);
            this.tableMeasurementMedicationRef = new MeasurementMedicationRefDataTable();
            base.Tables.Add(this.tableMeasurementMedicationRef);
            this.tableMeasurements = new MeasurementsDataTable();
            base.Tables.Add(this.tableMeasurements);
            this.tableMedication = new MedicationDataTable();
            base.Tables.Add(this.tableMedication);
            this.tableOnlineStorage = new OnlineStorageDataTable();
            base.Tables.Add(this.tableOnlineStorage);
            this.tablePatient = new PatientDataTable();
            base.Tables.Add(this.tablePatient);
            this.tableRoleMaster = new RoleMasterDataTable();
            base.Tables.Add(this.tableRoleMaster);
            this.tableScaleDeviceProfileInfo = new ScaleDeviceProfileInfoDataTable();
            base.Tables.Add(this.tableScaleDeviceProfileInfo);
            this.tableScaleMeasurement = new ScaleMeasurementDataTable();
            base.Tables.Add(this.tableScaleMeasurement);
            this.tableSettings = new SettingsDataTable();
            base.Tables.Add(this.tableSettings);
            this.tableUserDevices = new UserDevicesDataTable();
            base.Tables.Add(this.tableUserDevices);
            this.tableUsersInRole = new UsersInRoleDataTable();
            base.Tables.Add(this.tableUsersInRole);
            this.tableUserTargetWeight = new UserTargetWeightDataTable();
            base.Tables.Add(this.tableUserTargetWeight);
            this.tableUserWHRManagement = new UserWHRManagementDataTable();
            base.Tables.Add(this.tableUserWHRManagement);
            this.relationASMeasurementsASMeasurementDetails = new global::System.Data.DataRelation("ASMeasurementsASMeasurementDetails", new global::System.Data.DataColumn[] {
                        this.tableASMeasurements.ASMeasurementIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableASMeasurementDetails.ASMeasurementIDColumn}, false);
            this.Relations.Add(this.relationASMeasurementsASMeasurementDetails);
            this.relationPatientASMeasurements = new global::System.Data.DataRelation("PatientASMeasurements", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableASMeasurements.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientASMeasurements);
            this.relationPatientASSettings = new global::System.Data.DataRelation("PatientASSettings", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableASSettings.PatientIDColumn}, false);
            this.Relations.Add(this.relationPatientASSettings);
            this.relationDeviceClassesDeviceClassDurationSettings = new global::System.Data.DataRelation("DeviceClassesDeviceClassDurationSettings", new global::System.Data.DataColumn[] {
                        this.tableDeviceClasses.DeviceClassIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableDeviceClassDurationSettings.DeviceClassIdColumn}, false);
            this.Relations.Add(this.relationDeviceClassesDeviceClassDurationSettings);
            this.relationPatientDeviceClassDurationSettings = new global::System.Data.DataRelation("PatientDeviceClassDurationSettings", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableDeviceClassDurationSettings.PatientIDColumn}, false);
            this.Relations.Add(this.relationPatientDeviceClassDurationSettings);
            this.relationDeviceClassesDevices = new global::System.Data.DataRelation("DeviceClassesDevices", new global::System.Data.DataColumn[] {
                        this.tableDeviceClasses.DeviceClassIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevices.DeviceClassIdColumn}, false);
            this.Relations.Add(this.relationDeviceClassesDevices);
            this.relationDeviceClassDurationSettingsGlucoseMeasurement = new global::System.Data.DataRelation("DeviceClassDurationSettingsGlucoseMeasurement", new global::System.Data.DataColumn[] {
                        this.tableDeviceClassDurationSettings.DeviceClassDurationSettingIdColumn}, new global::System.Data.DataColumn[] {
                        this.tableGlucoseMeasurement.DeviceClassDurationSettingIdColumn}, false);
            this.Relations.Add(this.relationDeviceClassDurationSettingsGlucoseMeasurement);
            this.relationPatientGlucoseMeasurement = new global::System.Data.DataRelation("PatientGlucoseMeasurement", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGlucoseMeasurement.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientGlucoseMeasurement);
            this.relationPatientGlucoseSettings = new global::System.Data.DataRelation("PatientGlucoseSettings", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGlucoseSettings.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientGlucoseSettings);
            this.relationLookupMasterLookupDetails = new global::System.Data.DataRelation("LookupMasterLookupDetails", new global::System.Data.DataColumn[] {
                        this.tableLookupMaster.LookupMasterIdColumn}, new global::System.Data.DataColumn[] {
                        this.tableLookupDetails.LookupMasterIdColumn}, false);
            this.Relations.Add(this.relationLookupMasterLookupDetails);
            this.relationASMeasurementsMeasurementMedicationRef = new global::System.Data.DataRelation("ASMeasurementsMeasurementMedicationRef", new global::System.Data.DataColumn[] {
                        this.tableASMeasurementDetails.ASMeasurementDetailIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurementMedicationRef.ASMeasurementDetailIDColumn}, false);
            this.Relations.Add(this.relationASMeasurementsMeasurementMedicationRef);
            this.relationGlucoseMeasurementMeasurementMedicationRef = new global::System.Data.DataRelation("GlucoseMeasurementMeasurementMedicationRef", new global::System.Data.DataColumn[] {
                        this.tableGlucoseMeasurement.GlucoseMeasurementIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurementMedicationRef.GlucoseMeasurementIdColumn}, false);
            this.Relations.Add(this.relationGlucoseMeasurementMeasurementMedicationRef);
            this.relationMeasurementsMeasurementMedicationRef = new global::System.Data.DataRelation("MeasurementsMeasurementMedicationRef", new global::System.Data.DataColumn[] {
                        this.tableMeasurements.MeasurementIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurementMedicationRef.MeasurementIDColumn}, false);
            this.Relations.Add(this.relationMeasurementsMeasurementMedicationRef);
            this.relationMedicationMeasurementMedicationRef = new global::System.Data.DataRelation("MedicationMeasurementMedicationRef", new global::System.Data.DataColumn[] {
                        this.tableMedication.MedicationIdColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurementMedicationRef.MedicationIdColumn}, false);
            this.Relations.Add(this.relationMedicationMeasurementMedicationRef);
            this.relationScaleMeasurementMeasurementMedicationRef = new global::System.Data.DataRelation("ScaleMeasurementMeasurementMedicationRef", new global::System.Data.DataColumn[] {
                        this.tableScaleMeasurement.ScaleMeasurementIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurementMedicationRef.ScaleMeasurementIDColumn}, false);
            this.Relations.Add(this.relationScaleMeasurementMeasurementMedicationRef);
            this.relationDeviceClassDurationSettingsMeasurements = new global::System.Data.DataRelation("DeviceClassDurationSettingsMeasurements", new global::System.Data.DataColumn[] {
                        this.tableDeviceClassDurationSettings.DeviceClassDurationSettingIdColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurements.DeviceClassDurationSettingIdColumn}, false);
            this.Relations.Add(this.relationDeviceClassDurationSettingsMeasurements);
            this.relationPatientMeasurements = new global::System.Data.DataRelation("PatientMeasurements", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasurements.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientMeasurements);
            this.relationPatientMedication = new global::System.Data.DataRelation("PatientMedication", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMedication.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientMedication);
            this.relationPatientScaleDeviceProfileInfo = new global::System.Data.DataRelation("PatientScaleDeviceProfileInfo", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableScaleDeviceProfileInfo.PatientIDColumn}, false);
            this.Relations.Add(this.relationPatientScaleDeviceProfileInfo);
            this.relationPatientScaleMeasurement = new global::System.Data.DataRelation("PatientScaleMeasurement", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableScaleMeasurement.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientScaleMeasurement);
            this.relationDevicesUserDevices = new global::System.Data.DataRelation("DevicesUserDevices", new global::System.Data.DataColumn[] {
                        this.tableDevices.DeviceIdColumn}, new global::System.Data.DataColumn[] {
                        this.tableUserDevices.DeviceIdColumn}, false);
            this.Relations.Add(this.relationDevicesUserDevices);
            this.relationPatientUserDevices = new global::System.Data.DataRelation("PatientUserDevices", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUserDevices.PatientIDColumn}, false);
            this.Relations.Add(this.relationPatientUserDevices);
            this.relationPatientUsersInRole = new global::System.Data.DataRelation("PatientUsersInRole", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUsersInRole.PatientIDColumn}, false);
            this.Relations.Add(this.relationPatientUsersInRole);
            this.relationRoleMasterUsersInRole = new global::System.Data.DataRelation("RoleMasterUsersInRole", new global::System.Data.DataColumn[] {
                        this.tableRoleMaster.RoleIdColumn}, new global::System.Data.DataColumn[] {
                        this.tableUsersInRole.RoleIdColumn}, false);
            this.Relations.Add(this.relationRoleMasterUsersInRole);
            this.relationPatientTargetWeight = new global::System.Data.DataRelation("PatientTargetWeight", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUserTargetWeight.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientTargetWeight);
            this.relationPatientUserWHRManagement = new global::System.Data.DataRelation("PatientUserWHRManagement", new global::System.Data.DataColumn[] {
                        this.tablePatient.PatientIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUserWHRManagement.PatientIdColumn}, false);
            this.Relations.Add(this.relationPatientUserWHRManagement);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeASMeasurementDetails() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeASMeasurements() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeASSettings() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeDeviceClassDurationSettings() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeDeviceClasses() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeDevices() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeGlucoseMeasurement() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeGlucoseSettings() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeLookupDetails() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeLookupMaster() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeMeasurementMedicationRef() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeMeasurements() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeMedication() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeOnlineStorage() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializePatient() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRoleMaster() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeScaleDeviceProfileInfo() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeScaleMeasurement() {
            return false;
        }
    }
}

#pragma warning restore 1591
