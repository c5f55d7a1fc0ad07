/*
 * Builds the view model behind the rigging configuration screen and keeps the bound UI in step
 * with ConfigModel, ArrayModel and the options model. The constructor creates the selection and
 * numeric sub-view-models and binds each to a model property through a ValueType accessor. It then
 * subscribes to change events from the models, the array view model and its own child controls,
 * turning each change into OnPropertyChanged calls for derived properties, panel refreshes or QR
 * code invalidation. Init resets the screen for a system type. CalcRiggingValues asks the model to
 * compute rigging and then formats the results. SetRigPoints pushes chosen attachment points into
 * both the model and the pickers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Frame drawing view model owned by this instance; it is created with the field and never
        /// reassigned because it is readonly.
        /// </summary>
        internal readonly FrameDrawingVM _frameVM = new FrameDrawingVM();
        private          int             _nErrMessFntSize = 10;

        /// <summary>
        /// Order matters here: the sub-view-models must exist before handlers are attached to them,
        /// and the PanelScale and WinForms panel are set up before the later handlers that refer to
        /// panelConfig and vsbScale.
        /// </summary>
        public ConfigVM(LAC lac, ConfigModel model, ArrayModel arrayMdl, OptionsModel optionsMdl):base(lac)
        {
            Model = model;
            _optionsMdl = optionsMdl;
            ArrayMdl = arrayMdl;
            Lac = lac;
            ArrayVM = lac.ArrayVM;
            _clipboard = lac;
            this.PanelScale = new PanelScale(lac, panelConfig);

            // Relays model changes to dependent properties. A FrontLimit change raises TotalLimit
            // on the model, which comes back into this same handler and raises
            // TotalLimitUserUnits. So one limit edit updates three displayed values.
            Model.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == "XFrontToCG")
                {
                    OnPropertyChanged("FrontLoad");
                    Model.OnPropertyChanged("XFrameLength");
                }
                if(e.PropertyName == "XRearToCG")
                {
                    OnPropertyChanged("RearLoad");
                    Model.OnPropertyChanged("XFrameLength");
                }
                if (e.PropertyName == "FrontLimit")
                {
                    OnPropertyChanged("FrontLimitUserUnits");
                    Model.OnPropertyChanged("TotalLimit");                    
                }                
                if (e.PropertyName == "RearLimit")
                {
                    OnPropertyChanged("RearLimitUserUnits");
                    Model.OnPropertyChanged("TotalLimit");                    
                }
                if (e.PropertyName == "TotalLimit")
                {
                    OnPropertyChanged("TotalLimitUserUnits");
                }
            };
            CreateConfigWinFormsPanel(lac);

            // FrameCtrlTypeDescriptionMap goes from enum value to description and FrameDict is its
            // reverse, used by ArrayFrameTop and FrameBottom to map option text back to a frame
            // type. Dictionary.Add throws if two frame types share a description.
            FrameCtrlTypeDescriptionMap = new Dictionary <FrameCtrlType, string>();
            FrameDict = new Dictionary<string, FrameCtrlType>();
            
            // Iterates every integer value from 0 up to, but not including, Max.
            for (int i = 0; i < (int)FrameCtrlType.Max; i++)
            {
                var item = (FrameCtrlType)i;
                string des = Helper.GetDescription(item);
                FrameCtrlTypeDescriptionMap.Add(item,des );
                FrameDict.Add(des, item);
            }

            RiggingDescriptionMap = new Dictionary<Rigging,string>();
            // Starts one past None, so None is left out of the rigging descriptions; Init uses the
            // same None + 1 value as its first real rigging.
            for (int i = (int)Rigging.None+1; i < (int)Rigging.Max; i++)
            {
                var item = (Rigging) i;
                RiggingDescriptionMap.Add(item, Helper.GetDescription(item));
            }

            ClusterTypeDescriptionMap = new Dictionary<ClusterType, string>();
            for (int i = 0; i < (int)ClusterType.Max; i++)
            {
                var item = (ClusterType)i;
                ClusterTypeDescriptionMap.Add(item, Helper.GetDescription(item));
            }

            SystemTypesDescriptionMap = new Dictionary<SystemTypes, string>();
            for (int i = 0; i < (int)SystemTypes.Max; i++)
            {
                var item = (SystemTypes)i;
                SystemTypesDescriptionMap.Add(item, Helper.GetDescription(item));
            }

            // Each ValueType wraps Model plus a property selector, so the selection reads and
            // writes that ConfigModel property directly.
            SuspensionModes = new ItemCollection<SuspensionMode>(new ValueType<ConfigModel, SuspensionMode>(Model,m=>m.SuspensionMode));
            SuspensionPoints = new ItemMappedSelectionVM<SuspensionPointType>(new ValueType<ConfigModel, SuspensionPointType>(Model, x => x.SuspensionPoint), Helper.EnumToDictionary<SuspensionPointType>());
            FrameOrientation = new ItemCollection<FrameOrientationType>(new ValueType<ConfigModel, FrameOrientationType>(Model, m => m.FrameOrientation));
            // Runs after FrameOrientation exists, because it configures that collection.
            SetFrameOrientationOptions();
            
            PullBackOptions = new ItemCollection<PullBackOption >(new ValueType<ConfigModel, PullBackOption>(Model, m => m.PullBackOption));
            ConfigurePullBackOptions();

            SuspensionPoints = new ItemMappedSelectionVM<SuspensionPointType>(new ValueType<ConfigModel, SuspensionPointType>(Model, x => x.SuspensionPoint), Helper.EnumToDictionary<SuspensionPointType>());

            FrontAttachPoint = new IntSelectionVM();
            RearAttachPoint = new IntSelectionVM();


            ArrayFrameTop = new ItemMappedSelectionVM<FrameCtrlType>(new ValueType<ConfigModel, FrameCtrlType>(Model, x => x.FrameTop), FrameDict);
            // Sets the five choices offered for the top frame; the chosen text is turned into a
            // FrameCtrlType through FrameDict.
            ArrayFrameTop.SetOptionsAndIndex(new[] { "No Frame", "Array Frame (AF)", "Short Frame (SF)", "Both (AF + SF)", "Both (SF + SF)" });
            FrameBottom = new ItemMappedSelectionVM<FrameCtrlType>(new ValueType<ConfigModel, FrameCtrlType>(Model, x => x.FrameBottom), FrameDict);
            // Extension bar position starts disabled.
            ExtBarPos = new ItemSelectionVM() { Enabled = false };
            ExtBarLoc = new ItemSelectionVM();
            ExtBarLoc.SetOptionsAndIndex(new[] { "Rear", "Front" });
            // The minimum pull-back load stays hidden with its label disabled until
            // CalcRiggingValues finds a pull-back rigging.
            MinPullBackLoad.Value = "lbs";
            MinPullBackLoad.Visible = false;
            MinPullBackLoadLabel.Value = "Min. Pull Back Load:";
            MinPullBackLoadLabel.Enabled = false;
            // Design factor is passed no converter, unlike the distance and weight fields below,
            // which are shown in the user's units.
            DesignFactor = new FloatVM(new ValueType<ConfigModel,float>(Model,x=>x.DesignFactor), null){Color = ColorUtility.Instance.GetDrawingColor("BlackColor"), Text="DF"};

            ArrayHeightText = new FloatVM(new ValueType<ConfigModel, float>(Model, x => x.ArrayHeight), _optionsMdl.distanceConverter);
            ArrayDepthText = new FloatVM(new ValueType<ConfigModel, float>(Model, x => x.ArrayDepth), _optionsMdl.distanceConverter);
            AttachmentPointSpan = new FloatVM(new ValueType<ConfigModel, float>(Model, x => x.AttachmentPointSpan), _optionsMdl.distanceConverter);
            CableWeight = new ScrollableFloatVM(new ValueType<ConfigModel, float>(Model, x => x.CableWeight), _optionsMdl.weightConverter);
            // Cable weight properties are evaluated once now and again whenever the array's
            // ClusterType changes.
            EvaluateCableWeightProperties();
            ArrayMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "ClusterType")
                {
                    EvaluateCableWeightProperties();
                }
            };
            vsbScale.ValueChanged += Lac_ScaleChanged;
            // Span, height, depth and design factor each take part in the QR code, so any edit to
            // them invalidates it.
            AttachmentPointSpan.ValueChanged += (o, e) => { InvalidateQrCode(); };
            ArrayHeightText.ValueChanged += (o, e) => { InvalidateQrCode(); };
            ArrayDepthText.ValueChanged += (o, e) => { InvalidateQrCode(); };
            DesignFactor.ValueChanged += (o, e) =>
            {
                UpdateDesignFactorLabel();
                InvalidateQrCode();
            };

            Lac.ArrayMdl.ArrayFrameChanged += (o, e) =>
            {
                OnPropertyChanged("FrameAngleString");
            };
            Lac.ArrayMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Angle")
                {
                    OnPropertyChanged("FrameAngleString");
                }
            };
            // Frame type and extension bar location get their defaults only after the handlers
            // above are attached.
            ArrayFrameType = FrameCtrlType.NoFrame;
            ExtBarLoc.Index = 0;
            // This second model handler runs alongside the first, so an XFrontToCG change raises
            // FrontLoad from both of them and TotalLoad from this one. DivWeight affects every
            // load figure.
            Model.PropertyChanged += (o, e) =>
            {
                switch (e.PropertyName)
                {
                    case "XFrontToCG":
                        OnPropertyChanged("FrontLoad");
                        OnPropertyChanged("TotalLoad");
                        break;
                    case "XRearToCG":
                        OnPropertyChanged("RearLoad");
                        OnPropertyChanged("TotalLoad");
                        break;
                    case "DivWeight":
                        OnPropertyChanged("FrontLoad");
                        OnPropertyChanged("RearLoad");
                        OnPropertyChanged("TotalLoad");
                        break;
                    case "CableWeight":
                        OnPropertyChanged("ShowCableWeightLegends");
                        break;
                }
            };

            // The displayed loads are multiplied by WtConv, so a change of weight conversion must
            // refresh all three.
            Lac.PropertyChanged += (o, e) =>
            {
                switch(e.PropertyName)
                {
                    case "WtConv":
                        OnPropertyChanged("FrontLoad");
                        OnPropertyChanged("RearLoad");
                        OnPropertyChanged("TotalLoad");
                        break;
                }
            };
            // A change of unit system refreshes the gauge units and every property of the cable
            // weight field, whose text depends on the weight converter.
            Lac.OptionsMdl.PropertyChanged += (o, e) =>
            {
                switch (e.PropertyName)
                {
                    case "Units":
                        OnPropertyChanged("GaugeUnits");
                        CableWeight.RaiseAllProperties();
                        break;
                }
            };
            // The AttachPoints property name is built at run time from getFrameTypePrefix(), so
            // only the property for the current frame type is raised.
            RearAttachPoint.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    OnPropertyChanged("RearPointWithinRange");
                    OnPropertyChanged(getFrameTypePrefix() + "AttachPoints");
                }
                if (e.PropertyName == "Enabled")
                {
                    OnPropertyChanged("ArrayRearPointEnabled");
                }
            };
            ArrayFrontPoint.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    OnPropertyChanged("FrontPointWithinRange");
                    OnPropertyChanged(getFrameTypePrefix() + "AttachPoints");
                }
                if (e.PropertyName == "Enabled")
                {
                    OnPropertyChanged("ArrayFrontPointEnabled");
                }
            };
            // Only Index changes are forwarded to ExtBarPos_Changed and ExtBarLoc_Changed; other
            // property changes on these selectors are ignored.
            ExtBarPos.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Index")
                {
                    ExtBarPos_Changed();
                }
            };
            ExtBarLoc.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Index")
                {
                    ExtBarLoc_Changed();
                }
            };
            // IsCompressionMode is raised for every FrameBottom property change, whereas
            // IsSuspendedAndFrameBottom is raised only for Enabled.
            FrameBottom.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == "Enabled")
                {
                    OnPropertyChanged("IsSuspendedAndFrameBottom");                    
                }
                OnPropertyChanged("IsCompressionMode");
            };

            _qrCodeBuilder = new ConfigQrCodeBuilder(this, lac);
            // IsNotGroundStacked is raised for any ArrayVM property change. A CabinetList change
            // also refreshes suspension, frame and cabinet properties and invalidates the QR code.
            this.ArrayVM.PropertyChanged += (o, e) => 
            {
                if (e.PropertyName == "CabinetList")
                {
                    InvalidateQrCode();
                    OnPropertyChanged("IsSuspended");
                    OnPropertyChanged("OtherFrame");
                    OnPropertyChanged("CabinetList");
                    OnPropertyChanged("IsSuspendedAndFrameBottom");
                }
                OnPropertyChanged("IsNotGroundStacked");
            };


            // Graphics object for the message text box, kept in grMess.
            grMess = tbMess.CreateGraphics();
            // The design factor label is updated both here, on a Value property change, and in the
            // ValueChanged handler above.
            DesignFactor.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == "Value")
                {
                    UpdateDesignFactorLabel();
                }
            };

            // The CG marker position and visibility are re-read each time the configuration panel
            // is invalidated.
            panelConfig.Invalidated += (o, e) =>
            {
                OnPropertyChanged("CGX");
                OnPropertyChanged("CGY");
                OnPropertyChanged("ShowCGVis");
            };

            lac.ArrayVM.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "StackType")
                {
                    InvalidateQrCode();
                    OnPropertyChanged("IsSuspended");
                    OnPropertyChanged("OtherFrame");
                    OnPropertyChanged("IsSuspendedAndFrameBottom");
                }
            };

            // Adding or removing cabinets changes the QR content.
            CabinetList.CollectionChanged += (o, e) =>
            {
                InvalidateQrCode();
            };

            // Only the project name and description feed the QR code; other project changes are
            // ignored.
            lac.ProjMdl.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == "Name" || e.PropertyName == "Description")
                {
                    InvalidateQrCode();
                }
            };

            SuspensionModes.ValueChanged += (o, e) =>
            {
                SuspensionModeChanged();
            };

            // A change of suspension point changes which attach points and CG visuals apply. It
            // also sets the rigging colour from an HTML colour string and a new brush. The panel
            // is repainted only while Lac._bRedraw is set.
            SuspensionPoints.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName != "Index")
                    return;
                
                OnPropertyChanged(getFrameTypePrefix() + "AttachPoints");
                OnPropertyChanged("ShowCGVis");
                OnPropertyChanged("ArrayRearPointEnabled");
                OnPropertyChanged("ArrayFrontPointEnabled");
                RiggingColor = System.Drawing.ColorTranslator.FromHtml("#ffc400");
                RiggingBrush = new System.Drawing.SolidBrush(RiggingColor);
                if(Lac._bRedraw)
                    panelConfig.Refresh();
            };

            // When the model's box count no longer matches the cabinet list, for example 8 boxes
            // against 6 cabinets, the mapping view model recomputes the cabinets.
            Lac.ArrayMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName=="NumBoxes")
                {
                    if(Lac.ArrayMdl.NumBoxes != CabinetList.Count)
                    {
                        Lac.MappingVM.ComputeCabinets();
                    }
                }
            };
        }
        /// <summary>
        /// Pairs of attach point ranges for each frame type. NoFrame has 0 to 0 for both. For
        /// several frames the Back and Forward variants swap the two ranges: A8EBBackFrame has 1–13
        /// and 3–15, while A8EBForwardFrame has 3–15 and 1–13.
        /// </summary>
        private Dictionary<FrameCtrlType,RigPoints> AttachPointsForFrame = new Dictionary<FrameCtrlType, RigPoints>()
        {
            { FrameCtrlType.NoFrame, new RigPoints(new RigPointRange(0, 0), new RigPointRange(0, 0)) },
            { FrameCtrlType.A8EBBackFrame, new RigPoints(new RigPointRange( 1, 13), new RigPointRange(3, 15))},
            { FrameCtrlType.A8EBForwardFrame,new RigPoints(new RigPointRange(3, 15), new RigPointRange(1, 13))},
            { FrameCtrlType.A8MFBackFrame,new RigPoints(new RigPointRange(1, 20), new RigPointRange(3, 22))},
            { FrameCtrlType.A8MFForwardFrame,new RigPoints(new RigPointRange(3, 22), new RigPointRange(1, 20))},
            { FrameCtrlType.A12EBBackFrame,new RigPoints(new RigPointRange(1, 18), new RigPointRange(3, 20))},
            { FrameCtrlType.A12EBForwardFrame,new RigPoints(new RigPointRange(1, 18), new RigPointRange(3, 20))},
            { FrameCtrlType.V20Frame,new RigPoints(new RigPointRange(1, 10), new RigPointRange(2, 11))},
            { FrameCtrlType.V20EBFrame,new RigPoints(new RigPointRange(1, 11), new RigPointRange(12, 14))},
            { FrameCtrlType.V20EB2xFrame,new RigPoints(new RigPointRange(1, 11), new RigPointRange(12, 14))},
            { FrameCtrlType.V20EBRevFrame,new RigPoints(new RigPointRange(1, 3), new RigPointRange(4, 14))},
            { FrameCtrlType.V25Frame,new RigPoints(new RigPointRange(1, 8), new RigPointRange(2, 9))},
            { FrameCtrlType.V25EBFrame,new RigPoints(new RigPointRange(1, 9), new RigPointRange(10, 11))},
            { FrameCtrlType.V25EBRevFrame,new RigPoints(new RigPointRange(1, 2), new RigPointRange(3, 11))},
            { FrameCtrlType.V25EB2XFRFrame,new RigPoints(new RigPointRange(1, 2), new RigPointRange(3, 11))},
            { FrameCtrlType.V25EB2xFrame,new RigPoints(new RigPointRange(1, 9), new RigPointRange(10, 11))},
            { FrameCtrlType.VT48AFFrame,new RigPoints(new RigPointRange(1, 9), new RigPointRange(3, 11))},
            { FrameCtrlType.VT48SFFrame,new RigPoints(new RigPointRange(1, 4), new RigPointRange(3, 6))},
            { FrameCtrlType.A6MFBackFrame,new RigPoints(new RigPointRange(1, 30), new RigPointRange(1, 30))},
            { FrameCtrlType.A6MFForwardFrame,new RigPoints(new RigPointRange(1, 30), new RigPointRange(1, 30))},
            { FrameCtrlType.SRX906LA_AF_Back,new RigPoints(new RigPointRange(1, 16), new RigPointRange(3, 18))},
            { FrameCtrlType.SRX906LA_AF_Forward, new RigPoints(new RigPointRange(3, 18), new RigPointRange(1, 16))},
            { FrameCtrlType.SRX910LA_AF_Back, new RigPoints(new RigPointRange(1, 16), new RigPointRange(3, 18))},
            { FrameCtrlType.SRX910LA_AF_Forward, new RigPoints(new RigPointRange(3, 18), new RigPointRange(1, 16))},
        };
        /// <summary>
        /// Degrees times this factor gives radians; for example 90 becomes about 1.5708.
        /// </summary>
        private float DegToRad = 0.017453292f;
        private float _stepGr = 3.0f;
        /// <summary>
        /// Set by ConfigReset: true when the drawing extends past the plot limits.
        /// </summary>
        private        bool  AutoZoom = true;
        /// <summary>
        /// Current drawing scales; Init copies them into _xsc0 and _ysc0 as the baseline.
        /// </summary>
        public  float      _xsc       = 21f, _ysc=24f;
        private float      _step      = 3f;
        public   Color      RiggingColor   = ColorUtility.Instance.GetDrawingColor("BlueColor");
        public   Brush      RiggingBrush   = ColorUtility.Instance.GetDrawingBrush("BlueColor");
        public   Color      CenterlineColor   = ColorUtility.Instance.GetDrawingColor("GrayColor");
        public   Brush      CenterlineBrush   = ColorUtility.Instance.GetDrawingBrush("GrayColor");
        public   Color      FrameColor        = ColorUtility.Instance.GetDrawingColor("BlackColor");
        public   Brush      FrameBrush        = ColorUtility.Instance.GetDrawingBrush("BlackColor");
        public   Color      BoxColor = ColorUtility.Instance.GetDrawingColor("RedColor");

        public Brush DefFrameTextColor = ColorUtility.Instance.GetDrawingBrush("WhiteColor");

        public LabelVM MinPullBackLoad { get; } = new LabelVM();
        public LabelVM MinPullBackLoadLabel { get; } = new LabelVM();

        /// <summary>
        /// Plot limits that ConfigReset compares the drawing extents against; Init sets _ymaxPl to
        /// 5 and _yminPl to -21.
        /// </summary>
        public  float _xmaxPl = 3f;

        public  float _ymaxPl = 2f;

        public         float                ZoomConfig = 1;

        /// <summary>
        /// If any drawn extent lies outside the plot limits, auto zoom is turned on. Otherwise auto
        /// zoom is switched off and the view is scrolled to a fixed value of 48. The text panel is
        /// refreshed in both cases.
        /// </summary>
        public void ConfigReset()
        {
            if (XDmax > _xmaxPl || XDmin < _xminPl || YDmax > _ymaxPl || YDmin < _yminPl)
            {
                AutoZoom = true;
            }
            else
            {
                AutoZoom = false;
                Configuration_scroll(48, false);
            }

            panelTextC.Refresh();
        }

        public void Init(SystemTypes systemType)
        {
            // Setting NoRiggingSelected first means the next assignment differs from the preceding
            // value, unless GetRigging itself returns NoRiggingSelected.
            Model.RiggingTop = Rigging.NoRiggingSelected;
            Model.RiggingTop = GetRigging(ArrayFrameType);
            // First rigging value after None.
            Model.RiggingBot = Rigging.None + 1;
            SpeakerModel bod0 = ArrayMdl.BoxZero;
            // The first box's start angle becomes its inclination, stored in radians, with sine
            // and cosine cached. For example, 30° gives 0.5236 rad, sin 0.5 and cos about 0.866.
            bod0.InclinationAngle = bod0.SAngle;
            bod0.ActualPointingAngle = bod0.InclinationAngle * DegToRad;
            _apa1Sin = (float)Math.Sin(bod0.ActualPointingAngle);
            _apa1Cos = (float)Math.Cos(bod0.ActualPointingAngle);
            bRevTopFrNo = true;            

            // Chart top of 5 units divided by the unit conversion factor; both rig point axes
            // start at this height.
            TopCGChart = 5.0f / UnitsCF;
            FrontRigPointaxisY2 = TopCGChart;
            RearRigPointaxisY2 = TopCGChart;
            ExtBarLoc.Index = 0;
            // Resets the attach point ranges with -1 for both points before the options for the
            // system type are applied.
            SetRangeForAttachPoints(-1, -1);
            SetConfigOptions(systemType);
            vsbScale.Value = 24;
            // Cable weight is cleared both as a value and as its displayed text.
            CableWeight.Value = 0;
            CableWeight.ConstructText("0");

            // Restores the Rear/Front choices if the option list no longer has exactly two
            // entries.
            if (ExtBarLoc.Options.Count!=2)
            {
                ExtBarLoc.SetOptions( new[] { "Rear", "Front" });
                ExtBarLoc.Index = 0;
            }
            ExtBarPos.Index = 0;

            _xsc0 = _xsc;
            _ysc0 = _ysc;
            _step = 3f;
            _ymaxPl = 5.0f;
            _yminPl = -21f;
        }

        public void CalcRiggingValues()
        {
            // Nothing is computed when recalculation is off or the array has no boxes.
            if (!Lac.DoRecalc || ArrayMdl.NumBoxes == 0)
                return;

            // The model needs the current extension bar location before it calculates.
            Model.ExtBarLocation = ExtBarLoc.Index;            
            Model.CalcRiggingValues(UnitsFeet);

            // Load in user units, rounded to a whole number; for example, a weight of 100 with
            // WtConv 0.4536 gives 45.36, shown as 45.
            TotalLoad = (float)Math.Round(Model.TotalWeight * Lac.WtConv);

            // Feet units use the Form01 format; other units show up to two decimals.
            string prec = UnitsFeet ? Form01 : "0.##";
            
            //Hide the attachment point span if only on attachment point used
            if (!IsDualFrontBackSuspensionPoint() && !IsQuadSuspensionPoint())
            {
                // The span is blank unless there are two or four suspension points, the cluster is
                // not Btm2ClusterWithDFTop, and a top frame is selected.
                AttachmentPointSpan.Text = "";
            }
            else if(ClusterType == ClusterType.Btm2ClusterWithDFTop)
            {
                AttachmentPointSpan.Text = "";
            }
            else if(getUserSelectedArrayFrameTop() == FrameCtrlType.NoFrame)
            {
                AttachmentPointSpan.Text = "";
            }
            else
            {
                AttachmentPointSpan.ConstructText(prec);
            }

            ArrayHeightText.ConstructText(prec);
            ArrayDepthText.ConstructText(prec);

            // Bottom-cluster setups format the top distances; all others format the bottom
            // distances.
            if (ClusterType == ClusterType.Btm2ClusterWithDFTop)
            {
                Lac.MappingVM.TopHorDist.ConstructPrec1Text();
                Lac.MappingVM.TopVerDist.ConstructPrec1Text();
            }
            else
            {
                Lac.MappingVM.BottomHorDist.ConstructPrec1Text();
                Lac.MappingVM.BottomVerDist.ConstructPrec1Text();
            }

            // Only the four pull-back and center-span compression riggings show a minimum
            // pull-back load.
            if (Model.RiggingBot == Rigging.ArrayFrameFrontPullBack40 || Model.RiggingBot == Rigging.ArrayFrameFrontPullBack60 ||
                Model.RiggingBot == Rigging.SR_Center_Span_Compr_40_Front || Model.RiggingBot == Rigging.SR_Center_Span_Compr_60_Front)
            {
                MinPullBackLoad.Visible = true;
                MinPullBackLoadLabel.Enabled = true;
                string UnitsLabel = UnitsFeet ? " lbs" : " kg";
                // Adding 0.5 and truncating rounds the converted load; for example, 123.6 becomes
                // 124.1 and then 124, shown with the unit suffix.
                MinPullBackLoad.Value = ((int)(((Model.minPullbackLoad * Lac.WtConv) + 0.5))).ToString() + UnitsLabel;
            }
            else
            {
                MinPullBackLoad.Visible = false;
                MinPullBackLoadLabel.Enabled = false;
            }

            UpdateDesignFactorLabel();
            // The top frame panel is repainted only for Top2ClusterWithDFBottom and only while the
            // panel is in Config mode.
            if(ClusterType == ClusterType.Top2ClusterWithDFBottom)
            {
                if(Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Config)
                    panelTopFrame.Refresh();
            }
        }

        /// <summary>
        /// Stores the points in the model and moves each picker to the option whose text equals the
        /// point number. The rear point is stored only when the rear attachment is actually used;
        /// otherwise the rear picker is set to a dummy.
        /// </summary>
        public void SetRigPoints(int frontPoint, int rearPoint)
        {
            Model.FrontRigPoint = frontPoint;
            FrontAttachPoint.Index = FrontAttachPoint.IndexOf(Model.FrontRigPoint.ToString());
            if (!rearAttachEnabledButNotUsed())
            {
                Model.RearRigPoint = rearPoint;
                RearAttachPoint.Index = RearAttachPoint.IndexOf(Model.RearRigPoint.ToString());
            }
            else
            {
                MakeRearAttachPointDummy();
            }
        }
    }
}
