/*
 * Turns the current array configuration into one comma-separated string and renders it as a QR
 * code bitmap. At construction, the private methods marked with QRCodeDescrption are found by
 * reflection, compiled into delegates bound to this instance and kept in sequence-number order.
 * BuildQRCodeData checks the view model's state, calls each delegate and joins their results with
 * commas. Several fields are comma lists themselves, padded with hyphens to a fixed size, so each
 * value's position in the flat string stays fixed. A PropertyChanged handler on the view model
 * invalidates the cached code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows.Media.Imaging;

using QRCoder;
using ELRITRA.ViewModel;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    /// <summary>
    /// Responsible for serializing configuration details into a string and creating a QR Code from it.
    /// </summary>
    public class ConfigQrCodeBuilder : IQrCodeBuilder
    {
        #region Private Members

        /// <summary>
        /// Each payload goes through this ISO-8859-1 encoding before QR encoding, so characters it
        /// cannot represent are replaced by the encoding's fallback.
        /// </summary>
        private Encoding LATIN_ENCODING = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Not set in the constructor, so it keeps the int default of 0, and GetVersion yields
        /// "0.5".
        /// </summary>
        private readonly int VERSION_MAJOR;
        private readonly int VERSION_MINOR = 5;

        /// <summary>
        /// These keys become the Description of each build method's attribute and then the keys of
        /// QRBuilderTemplate; two methods with the same key would make the template's ToDictionary
        /// throw.
        /// </summary>
        private const string VERSION = "Version";
        private const string PROJECT_NAME = "ProjectName";
        private const string FRONT_ATTACHMENT_POINT = "FrontAttachmentPoint";
        private const string REAR_ATTACHMENT_POINT = "RearAttachmentPoint";
        private const string REVERSE_TOP_FRAME = "ReverseTopFrame";
        private const string SINGLE_POINT_SUSPEND = "SinglePointSuspend";
        private const string TOP_FRAME_TYPE = "TopFrameType";
        private const string EXTENSION_BAR_ATTACHMENT = "ExtensionBarAttachment";
        private const string BOTTOM_FRAME_TYPE = "BottomFrameType";
        private const string TOP_BOX_SIGHT_ANGLE = "TopBoxSightAngle";
        private const string BOTTOM_BOX_SIGHT_ANGLE = "BottomBoxSightAngle";
        private const string PIN_POSITIONS = "PinPositions";
        private const string BOX_TYPE = "BoxType";
        private const string TOP_FRAME_ATTACHMENT = "TopFrameAttachment";
        private const string ARRAY_STATICS = "ArrayStatics";
        private const string PROJECT_LOCATION = "ProjectLocation";
        private const string CIRCUITING = "Circuiting";
        private const string ACCESSORIES = "Accessories";
        private const string SUSPENSION_MODE = "SuspensionMode";
        private const string FRAME_ORIENTATION = "FrameOrientation";
        private const string CLUSTER_TYPE = "ClusterType";
        private const string CABLE_WEIGHT = "CableWeight";
        private const string PRODUCT_TYPE = "ProductType";
        private const string PULL_BACK_OPTION = "PullBackOption";
        private const string MIN_PULL_BACK_LOAD = "MinPullBackLoad";

        /// <summary>
        /// COMMA separates fields, HYPHEN fills unused slots in fixed-size lists, and DELIMITER
        /// replaces commas inside free text so that text stays one field.
        /// </summary>
        private readonly string COMMA = ",";
        private readonly string HYPHEN = "-";
        private readonly string DELIMITER = "#@$";
        /// <summary>
        /// "F01" is the fixed-point format with one decimal place, e.g. 32.81 becomes "32.8".
        /// </summary>
        private readonly string NUMBER_FORMAT = "F01";

        private ConfigVM _configVM;
        private ArrayModel _arrayMdl;
        private ProjectModel _projMdl;
        private ConfigModel _configMdl;
        private ArrayVM _arrayVM;
        private MappingModel _mappingModel;

        /// <summary>
        /// Maps a few box types to the integer codes that are written in their place. Box types not
        /// listed here are written as their own enum value.
        /// </summary>
        private Dictionary<BoxTypes, int> BoxTypeBackwardCompatibilityAdapter;
        /// <summary>
        /// Maps a frame's Description text, as shown in the view model, to its enum value as an
        /// invariant string.
        /// </summary>
        private Dictionary<string, string> TopFrameMapping;

        /// <summary>
        /// Keyed by field name and filled in sequence-number order. Each delegate produces one
        /// field of the payload.
        /// </summary>
        private Dictionary<string, Func<string>> QRBuilderTemplate;
        #endregion Private Members

        #region Public Functions

        /// <summary>
        /// The helper maps and the reflected template are built once here. The template's delegates
        /// capture this instance, so each build reads whatever the models hold at that moment.
        /// </summary>
        public ConfigQrCodeBuilder(ConfigVM configVM, LAC lac)
        {
            // The view model is kept for reading and for invalidation. The remaining models come
            // from the lac container and are only read.
            _configVM = configVM;

            _arrayMdl = lac.ArrayMdl;
            _projMdl = lac.ProjMdl;
            _configMdl = lac.ConfigMdl;
            _arrayVM = lac.ArrayVM;
            _mappingModel = lac.MappingMdl;

            BoxTypeBackwardCompatibilityAdapter = InitializeBoxTypeBackwardCompatibilityAdapter();
            TopFrameMapping = InitializeTopFrameMapping();
            QRBuilderTemplate = InitializeQRBuilderTemplate();

            // go on the naivity of invalidating whenever the serialization will likely change
            // rather than checking on every build that it has already changed
            _configVM.PropertyChanged += (o, e) =>
            {
                // Changes to the QR code's own image and state are ignored, so storing a built
                // code does not invalidate it. Every other property change marks the code stale.
                if (e.PropertyName != nameof(ConfigVM.QrCodeImage) && e.PropertyName != nameof(ConfigVM.QrCodeState))
                {
                    configVM.InvalidateQrCode();
                }
            };
        }

        public BitmapImage Build()
        {
            // Throws InvalidOperationException before any image work when ValidateQRCodeState
            // reports a problem.
            var data = BuildQRCodeData();

            // The WPF image is made here, outside the interface: Mono cannot load a class whose
            // interface methods name PresentationCore types. The stream is left open because
            // BitmapImage reads from StreamSource. With the default cache option it may load
            // lazily, after this method returns.
            MemoryStream ms = new MemoryStream();
            // Encodes the GDI+ bitmap as BMP into the stream that the WPF image then reads from.
            BuildQRCodeImage(data).Save(ms, ImageFormat.Bmp);

            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = ms;
            img.EndInit();

            return img;
        }

        public string BuildQRCodeData()
        {
            // An empty or blank message means the state is valid. Any text is raised as the
            // exception message.
            var stateExceptionMsg = ValidateQRCodeState();
            if (!string.IsNullOrWhiteSpace(stateExceptionMsg))
            {
                throw new InvalidOperationException(stateExceptionMsg);
            }

            // Invokes every field delegate, so an exception in any one of them, such as an unknown
            // cabinet type in GetBoxTypes, aborts the whole build.
            var stringfiedData =
                QRBuilderTemplate.ToDictionary(
                    k => k.Key,
                    v => v.Value.Invoke()
                );

            // Only the values are joined. The keys exist for lookup and ordering, and the field
            // count is set by how many attributed methods the template found.
            return FormString(stringfiedData.Select(c=>c.Value));
        }

        public System.Drawing.Bitmap BuildQRCodeImage(string dataString)
        {
            // Uses error-correction level L, the lowest QRCoder offers, which leaves the most
            // capacity for data.
            var encodeQrCode = new QRCodeGenerator().CreateQrCode( LATIN_ENCODING.GetString( LATIN_ENCODING.GetBytes(dataString) ), QRCodeGenerator.ECCLevel.L );

            // QRCoder's quiet zone is four modules: the code is drawn without it, 10 pixels a
            // module, and framed with a quiet zone of two modules.
            var code = new QRCode(encodeQrCode).GetGraphic(10, ColorUtility.Instance.GetFixedColor("BlackColor"), ColorUtility.Instance.GetFixedColor("WhiteColor"), false);
            // Adding 40 pixels leaves a 20-pixel white border on each side. With 10 pixels per
            // module, that border is two modules wide.
            var bitmap = new System.Drawing.Bitmap(code.Width + 40, code.Height + 40);
            using (var gr = System.Drawing.Graphics.FromImage(bitmap)) { gr.Clear(ColorUtility.Instance.GetFixedColor("WhiteColor")); gr.DrawImageUnscaled(code, 20, 20); }

            return bitmap;
        }

        #endregion Public Functions

        #region QR Build Functions

        /// <summary>
        /// The number in each attribute is the field's position in the payload. The attribute's
        /// string is its template key.
        /// </summary>
        [QRCodeDescrption(VERSION, 01)]
        private string GetVersion()
        {
            // Joins the two parts with a period, using invariant formatting so no culture can
            // alter the digits.
            return ToCultureInvariant(VERSION_MAJOR) + "." + ToCultureInvariant(VERSION_MINOR);
        }

        [QRCodeDescrption(PROJECT_NAME, 02)]
        private string GetProjectName()
        {
            // This is to make sure we are passing one single string value.
            // Sometimes site project names have commas in them, which conflicts with the csv format.
            // As a workaround, we replace commas with a delimiter as the server will have
            // to internally identify the project name for QR code deserialization.
            return ToCultureInvariant(SanitizeOfSeperator(_projMdl.Name));
        }

        [QRCodeDescrption(FRONT_ATTACHMENT_POINT, 03)]
        private string GetFrontAttachmentPoint()
        {
            var attachmentPoint = string.Empty;

            // With any frame that HasSBFrame recognises, the field is left empty.
            if (!HasSBFrame())
            {
                // Single and dual side-by-side suspension write the pick point's name. Every other
                // mode writes the front attachment point's value.
                attachmentPoint = _configVM.IsSingleSuspensionPoint() || _configVM.IsDualSideBySideSuspensionPoint() ? _configVM.PickPointName : _configVM.ArrayFrontPoint.Value;
            }

            return attachmentPoint;
        }

        [QRCodeDescrption(REAR_ATTACHMENT_POINT, 04)]
        private string GetRearAttachmentPoint()
        {
            var attachmentPoint = string.Empty;

            // Filled only when pull-back is enabled and there is no SB frame. Even then, only dual
            // front-back or quad suspension writes the rear point.
            if (!HasSBFrame() && _configMdl.PullBackOption == LACModel.PullBackOption.Yes)
            {
                if (_configVM.IsDualFrontBackSuspensionPoint() || _configVM.IsQuadSuspensionPoint())
                {
                    attachmentPoint = _configVM.RearAttachPoint.Value;
                }
            }

            return attachmentPoint;
        }

        [QRCodeDescrption(REVERSE_TOP_FRAME, 05)]
        private string GetReverseTopFrame()
        {
            int reverseTopFrame = -1;

            // && binds tighter than ||. The first case is a ground stack whose extension bar
            // location is enabled. The second is a flown array without an SB frame whose location
            // value is not blank.
            if (IsGroundStack && _configVM.ExtBarLoc.Enabled || !IsGroundStack && !HasSBFrame() && !String.IsNullOrWhiteSpace(_configVM.ExtBarLoc.Value))
            {
                // "Rear" gives 0 and any other location gives 1. When neither case applies, -1 is
                // written.
                reverseTopFrame = _configVM.ExtBarLoc.Value == "Rear" ? 0 : 1;
            }

            return ToCultureInvariant(reverseTopFrame);
        }

        [QRCodeDescrption(SINGLE_POINT_SUSPEND, 06)]
        private string GetSinglePointSuspend()
        {
            // Writes the suspension point enum's integer value.
            return ToCultureInvariant((int)_configVM.SuspensionPoints.ModelValue) ?? "";
        }

        [QRCodeDescrption(TOP_FRAME_TYPE, 07)]
        private string GetTopFrameType()
        {
            var topFrameType = string.Empty;

            if (IsGroundStack)
            {
                // A ground stack always reports frame type 0, whatever the view model shows.
                topFrameType = ToCultureInvariant(0);
            }
            else
            {
                // Looks up the displayed top frame text among the enum Descriptions. Text with no
                // matching Description writes an empty field.
                topFrameType = TopFrameMapping.ContainsKey(_configVM.ArrayFrameTop.Value) ? TopFrameMapping[_configVM.ArrayFrameTop.Value] : string.Empty;
            }

            return topFrameType;
        }

        [QRCodeDescrption(EXTENSION_BAR_ATTACHMENT, 08)]
        private string GetExtensionBarAttachment()
        {
            // -1 means no extension bar position applies: either an SB frame is fitted or the
            // position control is disabled.
            if (!HasSBFrame() && _configVM.ExtBarPos.Enabled)
            {
                return ToCultureInvariant(_configVM.ExtBarPos.Index);
            }
            else
            {
                return "-1";
            }
        }

        [QRCodeDescrption(BOTTOM_FRAME_TYPE, 09)]
        private string GetBottomFrameType()
        {
            FrameCtrlType bottomFrameType = FrameCtrlType.NoFrame;

            // A flown array takes the bottom frame straight from the view model. A ground stack
            // uses the first box's accessory instead.
            if (!IsGroundStack)
            {
                bottomFrameType = _configVM.FrameBottom.ModelValue;
            }
            else
            {
                // A ground stack with no enabled accessory on its first box keeps NoFrame.
                if (_arrayMdl.FirstBox.Accessory.IsEnabled)
                {
                    if (!_arrayVM.Speakers[_arrayMdl.IndexOfFirstBox].AccessoryVM.IsMappedToBottomFrame)
                    {
                        // An accessory not mapped to a bottom frame is converted through
                        // Data.AccessoryBottomFrameMap.
                        bottomFrameType = Data.AccessoryBottomFrameMap[_arrayMdl.FirstBox.Accessory.Value];
                    }
                    else
                    {
                        bottomFrameType = _configVM.FrameBottom.ModelValue;
                    }
                }
            }

            return ToCultureInvariant((int)bottomFrameType);
        }

        [QRCodeDescrption(TOP_BOX_SIGHT_ANGLE, 10)]
        private string GetTopBoxSightAngle()
        {
            // First and Last throw on an empty cabinet list, but ValidateQRCodeState rejects that
            // case before any field is built.
            return ToCultureInvariant(_configVM.CabinetList.First().BoxActual);
        }

        [QRCodeDescrption(BOTTOM_BOX_SIGHT_ANGLE, 11)]
        private string GetBottomBoxSightAngle()
        {
            return ToCultureInvariant(_configVM.CabinetList.Last().BoxActual);
        }

        [QRCodeDescrption(PIN_POSITIONS, 12)]
        private string GetPinPositions()
        {
            var boxAngleStrings = new List<string>();

            // One entry per box in the array model, read through the array view model's speakers
            // at the same index.
            for (int i = 0; i < _arrayMdl.NumBoxes; i++)
            {
                var boxAngleString = _arrayVM.Speakers[i].BoxAngleStringC.Text.Trim();
                float boxAngle;
                // The text is parsed with the user's culture and rewritten invariantly. For
                // example, "1,5" in a comma-decimal culture becomes "1.5", which cannot be
                // confused with the field separator.
                if(float.TryParse(boxAngleString, NumberStyles.Float, CultureInfo.CurrentCulture, out boxAngle))
                {
                    boxAngleStrings.Add( ToCultureInvariant(boxAngle) );
                }
                else
                {
                    // if it wasn't parseable as a float, just pass it as raw text back to the site
                    // so that the user will see the invalid text when loading the QR code
                    boxAngleStrings.Add( ToCultureInvariant(boxAngleString) );
                }
            }

            // Always yields 24 slots. For example, three boxes give three angles followed by 21
            // hyphens. More than 24 boxes throws ArgumentException.
            return FormString( boxAngleStrings, 24);
        }

        [QRCodeDescrption(BOX_TYPE, 13)]
        private string GetBoxTypes()
        {
            var boxTypes = new List<int>();

            foreach(var cabinetVm in _configVM.CabinetList)
            {
                // Cabinets are identified by their display name. A name that does not map to a box
                // type stops the whole build with InvalidOperationException.
                var boxType = MappingModel.GetBoxTypeFromDescription(cabinetVm.BoxName);
                if(boxType == BoxTypes.INVALID_BOXTYPE)
                {
                    throw new InvalidOperationException($"Unexpected Cabinet type given: \"{cabinetVm.BoxName}\", cabinet index: {cabinetVm.Index}");
                }
                boxTypes.Add( GetBoxType(boxType) );
            }

            // Padded to 25 slots, one more than the pin positions and circuiting lists.
            return FormString(boxTypes, 25);
        }

        [QRCodeDescrption(TOP_FRAME_ATTACHMENT, 14)]
        private string GetTopFrameAttachment()
        {
            // Always two comma-separated values: front point, then rear point. Unlike fields 3 and
            // 4, these ignore frame type and suspension mode.
            var topFrameAttachment = new string[]
            {
                _configVM.ArrayFrontPoint.Value,
                _configVM.RearAttachPoint.Value
            };

            return FormString(topFrameAttachment);
        }

        [QRCodeDescrption(ARRAY_STATICS, 15)]
        private string GetArrayStatics()
        {
            // Eight values in a fixed order, each with one decimal place. The lengths are scaled
            // by 3.281, and the three loads by the view model's WeightInImperial option. For
            // example, a height of 10 becomes "32.8".
            var arrayStatics = new List<string>()
            {
                FormatNumber(_configMdl.ArrayHeight, 3.281f, NUMBER_FORMAT),
                FormatNumber(_configMdl.ArrayDepth, 3.281f, NUMBER_FORMAT),
                FormatNumber(_configVM.GetFrontGaugeValue() * _arrayVM._options.WeightInImperial, NUMBER_FORMAT),
                FormatNumber(_configVM.GetRearGaugeValue() * _arrayVM._options.WeightInImperial, NUMBER_FORMAT),
                FormatNumber(_configVM.TotalLoad * _arrayVM._options.WeightInImperial, NUMBER_FORMAT),
                FormatNumber(_configMdl.AttachmentPointSpan, 3.281f, NUMBER_FORMAT),
                FormatNumber(_arrayMdl.VerDistTop, 3.281f, NUMBER_FORMAT),
                FormatNumber(_arrayMdl.VerDistBot, 3.281f, NUMBER_FORMAT)
            };

            return FormString(arrayStatics);
        }

        [QRCodeDescrption(PROJECT_LOCATION, 16)]
        private string GetProjectLocation()
        {
            return ToCultureInvariant(SanitizeOfSeperator(_projMdl.Location));
        }

        [QRCodeDescrption(CIRCUITING, 17)]
        private string GetCircuiting()
        {
            // One circuit group index per cabinet, padded to 24 slots like the pin positions.
            var circuiting = _configVM.CabinetList.Select(cab => cab.EqGroupIndex);

            return FormString(circuiting, 24);
        }

        [QRCodeDescrption(ACCESSORIES, 18)]
        private string GetAccessories()
        {
            var accessoriesInfo = new List<string>();

            // The counter starts at 1, so the written position is 1-based.
            for (int i = 1; i <= _configVM.CabinetList.Count; i++)
            {
                var accessory = _configVM.CabinetList[i - 1].AccessoryVM;

                if (accessory.IsEnabled)
                {
                    var accessoryInfo = new List<string>()
                    {
                        ToCultureInvariant(IsGroundStack ? i + 1 + accessoriesInfo.Count : i),
                        ToCultureInvariant(SanitizeOfSeperator(accessory.AccessoryTypeDisplay)),
                        ToCultureInvariant((int)accessory.Type),
                        ToCultureInvariant(accessory.AccessoryangleValue)
                    };

                    // Each accessory contributes four comma-separated values that merge into the
                    // flat payload, so a reader relies on the leading count to know how many
                    // follow.
                    accessoriesInfo.Add(FormString(accessoryInfo));
                }
            }

            var numAccessories = accessoriesInfo.Count();
            // The count goes first. For example, two accessories give "2" followed by eight
            // values, and none gives just "0".
            accessoriesInfo.Insert(0, ToCultureInvariant(numAccessories));

            return FormString(accessoriesInfo);
        }

        [QRCodeDescrption(SUSPENSION_MODE, 19)]
        private string GetSuspensionMode()
        {
            return ToCultureInvariant((int)_configMdl.SuspensionMode);
        }

        [QRCodeDescrption(FRAME_ORIENTATION, 20)]
        private string GetFrameOrientation()
        {
            if (!_configVM.FrameOrientation.IsVisible)
            {
                // -1 marks a hidden frame orientation control, so the model's value is not
                // written.
                return "-1";
            }

            return ToCultureInvariant((int)_configMdl.FrameOrientation);
        }

        [QRCodeDescrption(CLUSTER_TYPE, 21)]
        private string GetClusterType()
        {
            return ToCultureInvariant((int)_arrayMdl.ClusterType);
        }

        [QRCodeDescrption(CABLE_WEIGHT, 22)]
        private string GetCableWeight()
        {
            // Scaled by 2.2046 and written with one decimal place.
            return FormatNumber(_configMdl.CableWeight, 2.2046f, NUMBER_FORMAT);
        }

        [QRCodeDescrption(PRODUCT_TYPE, 23)]
        private string GetProductType()
        {
            return ToCultureInvariant((int)_mappingModel.ProductType);
        }

        [QRCodeDescrption(PULL_BACK_OPTION, 24)]
        private string GetPullBackOption()
        {
            // A hidden pull-back control writes -1 rather than the model value.
            if (!_configVM.PullBackOptions.IsVisible)
            {
                return "-1";
            }

            return ToCultureInvariant((int)_configMdl.PullBackOption);
        }

        [QRCodeDescrption(MIN_PULL_BACK_LOAD, 25)]
        private string GetMinPullBackLoad()
        {
            if (!_configVM.MinPullBackLoad.Visible)
            {
                // A hidden control writes an empty field, where the other hidden-control fields
                // write -1.
                return "";
            }

            // Adding 0.5 and truncating rounds to a whole number before formatting. For example,
            // 100 × 2.2046 = 220.46, plus 0.5 gives 220.96, which becomes "220.0".
            return FormatNumber(((int)(_configMdl.minPullbackLoad * 2.2046f + 0.5)), NUMBER_FORMAT);
        }

        #endregion QR Build Functions

        #region QR Build Helper Functions

        /// <summary>
        /// Only the Dual_Ground cluster type counts as a ground stack. Several fields switch their
        /// rules on this.
        /// </summary>
        private bool IsGroundStack { get { return _arrayMdl.ClusterType == ClusterType.Dual_Ground; } }

        // Backward compatibility for QR Code with site software
        private Dictionary<BoxTypes, int> InitializeBoxTypeBackwardCompatibilityAdapter()
        {
            // Each listed box type is written as the fixed code shown instead of its current enum
            // value.
            return new Dictionary<BoxTypes, int>()
            {
                { BoxTypes.VT4818T2, 7 },
                { BoxTypes.VT4816T2, 8 },
                { BoxTypes.VT4816B2, 9 },
                { BoxTypes.VT4814T2, 10 },
                { BoxTypes.VT4814B2, 11 },
                { BoxTypes.AE4840H, 12 }
            };
        }

        private Dictionary<string, string> InitializeTopFrameMapping()
        {
            var mapping = new Dictionary<string, string>();

            var type = typeof(FrameCtrlType);
            var enumVals = type.GetEnumValues();
            // Names that share a value (FrameCtrlType.Max and COUNT, for example) come once per
            // name; they carry the same Description, so the entry is simply written again.
            foreach(FrameCtrlType value in enumVals)
            {
                // Reads the Description attribute from the enum field with this name. Values
                // without one are left out of the map.
                var mi = type.GetField(value.ToString());
                var description = mi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                                    .OfType<System.ComponentModel.DescriptionAttribute>()
                                    .FirstOrDefault();
                if(description != null)
                {
                    // The indexer overwrites rather than throws, which is what lets duplicate
                    // names pass.
                    mapping[description.Description] = Convert.ToString((int)value, CultureInfo.InvariantCulture);
                }
            }

            return mapping;
        }

        /// <summary>
        /// Initializes a dictionary containing key-value pairs, where the key is a description.
        /// </summary>
        /// <returns>A dictionary containing key-value pairs, where the key is a description.</returns>
        private Dictionary<string, Func<string>> InitializeQRBuilderTemplate()
        {
            var template = new List<Tuple<int, string, Func<string>>>();
            var thisType = GetType();
            // Only private and other non-public instance methods are scanned, so a public method
            // with the attribute would not become a field.
            var methods = thisType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);

            foreach (var method in methods)
            {
                var attrs = method.GetCustomAttributes(typeof(QRCodeDescrptionAttribute), false);

                // Methods carrying exactly one QRCodeDescrption attribute are used. Inherited
                // attributes are not considered.
                if (attrs != null && attrs.Length == 1)
                {
                    QRCodeDescrptionAttribute qrDescrptionAttr = attrs[0] as QRCodeDescrptionAttribute;
                    if (qrDescrptionAttr != null)
                    {
                        // Each method is compiled into a parameterless delegate bound to this
                        // instance, so later builds call it directly rather than through
                        // reflection.
                        var expressionThis = Expression.Constant(this);
                        var callMethod = Expression.Call(expressionThis, method);
                        var lambda = Expression.Lambda<Func<string>>(callMethod).Compile();

                        template.Add(new Tuple<int, string, Func<string>>(qrDescrptionAttr.SequenceNumber, qrDescrptionAttr.Description, lambda));
                    }
                }
            }

            // Sorting by sequence number before ToDictionary sets the insertion order that
            // BuildQRCodeData joins in. Two equal descriptions would make ToDictionary throw.
            return template.OrderBy(k => k.Item1).ToDictionary(
                k => k.Item2,
                v => v.Item3
            );
        }

        private string ValidateQRCodeState()
        {
            var stateBuildErrorMsg = string.Empty;

            // An empty cabinet list is checked first, so it is the reported message even when the
            // state is also unsupported.
            if (_configVM.CabinetList.Count == 0)
            {
                stateBuildErrorMsg = "Attempted to build QR Code with no cabinets present.";
            }
            else if (_configVM.QrCodeState == ConfigVM.ConfigQrCodeState.CaseNotSupported)
            {
                stateBuildErrorMsg = "Attempted to build QR Code for unsupported array.";
            }

            return stateBuildErrorMsg;
        }

        /// <summary>
        /// Six top frame types count here. With any of them, the front and rear attachment points
        /// are empty and the extension bar fields are -1.
        /// </summary>
        private bool HasSBFrame()
        {
            return _configMdl.FrameTop == FrameCtrlType.A6SBFrame || _configMdl.FrameTop == FrameCtrlType.A8SBFrame ||
                _configMdl.FrameTop == FrameCtrlType.A12SBFrame || _configMdl.FrameTop == FrameCtrlType.B28Frame ||
                _configMdl.FrameTop == FrameCtrlType.A8SB_SBFrame || _configMdl.FrameTop == FrameCtrlType.A6SB_SBFrame;
        }

        private int GetBoxType(BoxTypes boxType)
        {
            // TryGetValue falls back to the enum's own integer for types not in the adapter.
            if (!BoxTypeBackwardCompatibilityAdapter.TryGetValue(boxType, out int boxTypeBackwardCompatible))
            {
                // If type is not found in this dictionary, it is compatible
                boxTypeBackwardCompatible = (int)boxType;
            }

            return boxTypeBackwardCompatible;
        }

        /// <summary>
        /// Pads data with hyphens up to expectedSize, so the joined result always has that many
        /// values.
        /// </summary>
        private string FormString<T>(IEnumerable<T> data, int expectedSize)
        {
            if (data.Count() > expectedSize)
            {
                throw new ArgumentException("List of ints too long.");
            }

            var filledList = new List<string>();
            for(int i = 0; i < expectedSize; i++)
            {
                if(i < data.Count())
                {
                    // Each item is converted invariantly before it is stored.
                    filledList.Add( ToCultureInvariant(data.ElementAt(i)) );
                }
                else
                {
                    filledList.Add( GetPlaceHolder() );
                }
            }

            return FormString(filledList);
        }

        #region Format Functions

        /// <summary>
        /// Formats a number by its format, invariant to the current culture.  
        /// Useful for ensuring the same behavior across different culture settings.
        /// </summary>
        /// <param name="number">The number to format.</param>
        /// <param name="format">The format of the number.</param>
        /// <returns>A string representation of a number formatted by the given format.</returns>
        private string FormatNumber(double number, string format)
        {
            return number.ToString(format, CultureInfo.InvariantCulture);
        }

        private string FormatNumber(double number, float multiplier, string format)
        {
            // The multiplier is applied to the double before the one-decimal format rounds it.
            return FormatNumber(number * multiplier, format);
        }

        /// <summary>
        /// Sanitizes an input by removing the CSV seperator and replaces it with a delimiter.
        /// </summary>
        /// <param name="input">The input string that we wish to remove the CSV seperator from.</param>
        /// <returns>A string that has been sanitized to remove the CSV seperator.</returns>
        private string SanitizeOfSeperator(string input)
        {
            // Every comma in the input is replaced, not just the first.
            return input.Replace(GetSeperator(), GetDelimiter());
        }

        /// <summary>
        /// Converts the input to a string, culture invariant of the current culture.
        /// </summary>
        /// <param name="input">The input that you would like to make invariant.</param>
        /// <returns>The string representation of the input, which is invariant to the current culture.</returns>
        private string ToCultureInvariant(dynamic input)
        {
            // With dynamic, the Convert.ToString overload is chosen from the runtime type. Numbers
            // get invariant formatting, and strings come back unchanged.
            return Convert.ToString(input, CultureInfo.InvariantCulture);
        }

        #endregion Format Functions

        #region String Joining Functions

        private string FormString<T>(IEnumerable<T> data)
        {
            // Joins with a plain comma and no quoting, so values must already be free of commas.
            return String.Join(GetSeperator(), data);
        }

        private string GetSeperator()
        {
            return COMMA;
        }

        private string GetPlaceHolder()
        {
            return HYPHEN;
        }

        private string GetDelimiter()
        {
            return DELIMITER;
        }

        #endregion String Joining Functions

        #endregion QR Build Helper Functions

        #region QRCodeDescrptionAttribute Class

        /// <summary>
        /// Reuses DescriptionAttribute's Description as the template key and adds the sequence
        /// number that sets the field order.
        /// </summary>
        private class QRCodeDescrptionAttribute : DescriptionAttribute
        {
            public int SequenceNumber { get; private set; }

            public QRCodeDescrptionAttribute(string description, int sequenceNumber) : base(description)
            {
                SequenceNumber = sequenceNumber;
            }
        }

        #endregion QRCodeDescrptionAttribute Class
    }
}
