/*
 * Builds a one-page, landscape, letter-size PDF report from the state of the LAC calculator and
 * opens it in the system's default viewer. WritePdfFile picks one of two page builders: CreatePDF
 * for line arrays and CreatePDF2 for GSoE layouts. Each builder sets up the shared page, gfx and
 * pen fields, then calls the Draw helpers. Those helpers map layout coordinates to page points
 * through Scl, TopMX and TopMY. Diagrams such as the top frame, the array plot and the subwoofer
 * layout are painted into GDI+ bitmaps, encoded into memory streams and placed on the page. The
 * cabinet-group diagram and the bracket lines are drawn straight onto the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using LACUtilities;
using LACModel;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using ELRITRA.ViewModel;

namespace ELRITRA
{
    /// <summary>
    /// Renders the one-page rigging report into a PdfSharp document, using the fixed layout
    /// rectangles from Printout for line arrays and from PrintoutGSoE for ground-stacked subwoofer
    /// layouts.
    /// </summary>
    internal class PDF
    {
        /// <summary>
        /// PrOut is static because the RCBoxes initializer below reads it. A C# instance field
        /// initializer cannot refer to another instance field, so this field cannot become an
        /// instance field while RCBoxes is built this way. All PDF instances share this one layout
        /// object.
        /// </summary>
        private static readonly Printout PrOut = new Printout();

        // PDFsharp needs its font resolver before the first XFont is made.
        private static readonly PdfSharp.Fonts.IFontResolver fontResolver = PdfFontResolver.Install();
        /// <summary>
        /// Static field initializers run in declaration order. These fonts are therefore created
        /// after the resolver field above has installed the resolver. Moving them above that field
        /// would create the fonts before any resolver exists.
        /// </summary>
        private static XFont fontAriel10B = new XFont("Ariel", 10, XFontStyleEx.Bold);
        private static XFont fontAriel9B = new XFont("Ariel", 9, XFontStyleEx.Bold);
        private static XFont fontAriel7 = new XFont("Ariel", 7, XFontStyleEx.Regular);
        private static XFont fontAriel8 = new XFont("Ariel", 8, XFontStyleEx.Regular);
        private static XFont fontAriel8B = new XFont("Ariel", 8, XFontStyleEx.Bold);

        /// <summary>
        /// PrOut2 is only read by CreatePDF2. Its layout rectangles and points play the same role
        /// for the GSoE page that PrOut's play for the line-array page.
        /// </summary>
        private readonly PrintoutGSoE PrOut2 = new PrintoutGSoE();

        private string Copyright = "";
        private string Title = "";

        /// <summary>
        /// These offsets are added after scaling, so they shift the whole layout by a fixed number
        /// of page points. Example: with a scale of 0.65, layout point (100, 50) lands at (65 + 40,
        /// 32.5 + 20) = (105, 52.5).
        /// </summary>
        private readonly float TopMY = 20.0f;
        private readonly float TopMX = 40.0f;
        /// <summary>
        /// Scl is not readonly because both page builders multiply it by the ratio of 1126 to the
        /// layout width before anything is drawn. Every helper reads the adjusted value.
        /// </summary>
        private float Scl = 0.65f;

        /// <summary>
        /// pen, gfx and page are assigned inside CreatePDF or CreatePDF2. Every Draw helper
        /// dereferences gfx, and some also use page or pen, so the helpers can only run after one
        /// of those builders has set them up.
        /// </summary>
        private PdfSharp.Drawing.XPen pen;
        private XGraphics gfx;
        private PdfPage page;

        /// <summary>
        /// These references are copied once in the constructor. Later changes to the calculator's
        /// reference fields are not seen here, although changes made inside the referenced objects
        /// are.
        /// </summary>
        private ConfigVM ConfigVM;
        private ProjectModel ProjMdl;
        private ArrayModel ArrayMdl;
        private ConfigModel ConfigMdl;
        private ArrayVM ArrayVM;
        private MappingGSoEVM MappingGSoEVM;
        private MappingGSoEModel MappingGSoEMdl;
        private OptionsModel OptionsMdl;

        /// <summary>
        /// Message is copied from the calculator at construction. Out can overwrite it. CreatePDF
        /// prints it in red only when its length is greater than zero.
        /// </summary>
        private string Message;
        private string BlockNoteFlown;
        private string BlockNoteGround;
        /// <summary>
        /// strLastBoxU is written only by Out, which picks the last-box pin text.
        /// </summary>
        private string strLastBoxU;
        /// <summary>
        /// UnitsFeet chooses between metric and imperial output in CreatePDF. It sets both the
        /// 3.281 length factor and the " lbs" or " kg" weight suffix.
        /// </summary>
        private bool UnitsFeet;
        /// <summary>
        /// The "0.#" format keeps at most one decimal place and drops a trailing zero. For example,
        /// 5.0 prints as "5" and 2.96 prints as "3".
        /// </summary>
        private const string Form01 = "0.#";
        /// <summary>
        /// UnitsCF is a length conversion factor copied from the calculator. DrawSubs multiplies
        /// every model length by it before scaling into pixels.
        /// </summary>
        private float UnitsCF;

        /// <summary>
        /// Gray row bands for the cabinet list. Each band holds two text lines, so 13 bands give
        /// room for 26 rows; getCurrRowIndexForLineIndex indexes into this array.
        /// </summary>
        private Rectangle[] RCBoxes = {
             PrOut.rBox2, PrOut.rBox4, PrOut.rBox6, PrOut.rBox8, PrOut.rBox10, PrOut.rBox12, PrOut.rBox14,
             PrOut.rBox16, PrOut.rBox18, PrOut.rBox20, PrOut.rBox22, PrOut.rBox24, PrOut.rBox26 };

        /// <summary>
        /// The calculator itself is kept. CreatePDF calls back into it (SetupConfigViewModels,
        /// DataChanged, GetFrameNameForRiggingType) and reads live members such as dpiScale,
        /// ColGroups, ErrMessage and MappingMdl.
        /// </summary>
        private LAC lac;

        /// <summary>
        /// Column widths in layout units. They are divided by lac.dpiScale before use, so at a
        /// scale of 1.25 the 25-unit number column becomes 20.
        /// </summary>
        private static int NUM_COL_WIDTH = (int)25,
                        TYPE_COL_WIDTH = (int)120,
                        PIN_POSITION_COL_WIDTH = (int)100;

        /// <summary>
        /// Column X positions. CreatePDF fills these from rBoxes before any row is drawn, and the
        /// row fillers read them.
        /// </summary>
        private static int NUM_COL_INDEX, TYPE_COL_INDEX, ANGLE_COL_INDEX, PIN_POSITION_COL_INDEX;

        /// <summary>
        /// Copies the model, view-model and message references from the calculator, so the report
        /// reflects the state at construction time. The lac reference is kept for members that are
        /// read later, such as dpiScale, ColGroups and ErrMessage.
        /// </summary>
        public PDF(LAC Lac)
        {
            ConfigVM = Lac.ConfigVM;
            ProjMdl = Lac.ProjMdl;
            ArrayMdl = Lac.ArrayMdl;
            ConfigMdl = Lac.ConfigMdl;
            ArrayVM = Lac.ArrayVM;
            MappingGSoEVM = Lac.MappingGSoEVM;
            MappingGSoEMdl = Lac.MappingGSoEMdl;
            OptionsMdl = Lac.OptionsMdl;
            UnitsCF = Lac.UnitsCF;
            Message = Lac.Message;
            BlockNoteFlown = Lac.BlockNoteFlown;
            BlockNoteGround = Lac.BlockNoteGround;
            UnitsFeet = Lac.UnitsFeet;
            UnitsFeet = Lac.UnitsFeet;
            // lac is kept alongside the copied references. Members read through it later, such as
            // ErrMessage and ColGroups, reflect the state at drawing time, not at construction.
            lac = Lac;
        }

        /// <summary>
        /// Builds the page for the current cluster type, saves it as Untitled.pdf in the temp
        /// folder and opens it with the shell's default handler. The file name is fixed, so each
        /// report overwrites the previous one. Returns false only when saving fails; if no viewer
        /// can be started, a message is shown and true is still returned.
        /// </summary>
        public bool WritePdfFile()
        {
            // A new PdfDocument is made for every call, and the using block disposes it when the
            // method leaves. That happens on both the success path and the early return after a
            // failed save.
            using (PdfDocument PdfDoc = new PdfDocument())
            {
                // GSoE layouts use a separate page design (CreatePDF2); every other cluster type
                // shares CreatePDF.
                if (ArrayMdl.ClusterType == ClusterType.GSoE)
                {
                    // CreatePDF2 draws from the GSoE mapping view model and layout instead of the
                    // cabinet list.
                    CreatePDF2(PdfDoc);
                }
                else
                {
                    // This branch covers flown, ground-stacked and other non-GSoE cluster types
                    // alike.
                    CreatePDF(PdfDoc);
                }

                // Path.GetTempPath returns a path ending in a directory separator, so plain
                // concatenation yields a complete file path.
                string strFileName = System.IO.Path.GetTempPath() + "Untitled.pdf";

                /// Save the document...
                try
                {
                    // Any exception from Save, such as an IO error when the target file cannot be
                    // written, is caught below. It ends the method with false.
                    PdfDoc.Save(strFileName);
                    PdfDoc.Dispose();
                }
                catch (Exception e)
                {
                    BaseMessageBox.Show(e.Message, "ERROR");
                    PdfDoc.Dispose();
                    return false;
                }

                // ...and start a viewer.
                try
                {
                    // Process.Start on a file path opens it with whatever program is registered
                    // for .pdf files.
                    Process.Start(strFileName);
                }
                catch (Exception)
                {
                    // The same message appears for any exception thrown while starting the viewer,
                    // whatever its cause. The method still goes on to return true.
                    BaseMessageBox.Show("Please install Adobe Reader", "ERROR");
                }
            }
            // true means the file was saved. It does not mean a viewer actually opened it.
            return true;
        }

        /// <summary>
        /// Writes one accessory row: its type in the number column, its name in the type column,
        /// and its angle in the pin-position column. A SUBFLYBAR always shows "0" there.
        /// </summary>
        private void fillRowWithAccessoryData(AccessoryViewModel accessoryVM, int currRowIndex)
        {
            // The X positions come from the static column fields that CreatePDF computes. This
            // method must therefore run only after those are set, or every column would sit at X
            // 0. The 90 and 60 widths are page points, inside which the text is centered.
            DrawText(accessoryVM.AccessoryTypeDisplay, fontAriel8, new Point(NUM_COL_INDEX, currRowIndex));
            DrawTextCenter(accessoryVM.AccessoryNameDisplay, fontAriel8, new Point(TYPE_COL_INDEX, currRowIndex), 90);
            if (accessoryVM.Type == AccessoryType.SUBFLYBAR)
            {
                DrawTextCenter("0", fontAriel8, new Point(PIN_POSITION_COL_INDEX, currRowIndex), 60);
            }
            else
            {
                DrawTextCenter(accessoryVM.Angle.Text, fontAriel8, new Point(PIN_POSITION_COL_INDEX, currRowIndex), 60);
            }
        }

        /// <summary>
        /// Maps a running line number to a page Y position. Two lines share each gray band: odd
        /// lines sit 2 units below the band's top, and even lines sit one band height above that.
        /// Example: line 3 gives band 1 (rBox4) at rBox4.Y + 2, and line 2 gives rBox4.Y + 2 -
        /// rBox4.Height. A line index of 26 or more runs past RCBoxes and throws.
        /// </summary>
        private int getCurrRowIndexForLineIndex(int lineIndex)
        {
            int currRowIndex = 0;
            int groupIndex = lineIndex / 2;
            currRowIndex = RCBoxes[groupIndex].Location.Y + 2;
            if (lineIndex % 2 == 0)
            {
                // Subtracting the band's own height moves even lines up into the space directly
                // above the gray band, so the two lines of a pair stack vertically.
                currRowIndex -= RCBoxes[groupIndex].Height;
            }
            return currRowIndex;
        }

        /// <summary>
        /// Writes one cabinet row: number, box type, the actual angle string in the angle column,
        /// and the configured angle/pin text in the pin-position column.
        /// </summary>
        private void fillRowWithBoxData(int speakerIndex, int currRowIndex)
        {
            // speakerIndex indexes both ArrayVM.Speakers and ArrayVM.CabinetList, so both lists
            // must hold an entry for every index up to NumBoxes - 1.
            SpeakerVM speakerVM = ArrayVM.Speakers[speakerIndex];
            // The number is left-aligned from the column start. The other three fields are
            // centered in fixed page-point widths of 90, 40 and 60.
            DrawText(ArrayVM.CabinetList[speakerIndex].Number.ToString(), fontAriel8, new Point(NUM_COL_INDEX, currRowIndex));
            DrawTextCenter(ArrayVM.CabinetList[speakerIndex].BoxType.Value, fontAriel8, new Point(TYPE_COL_INDEX, currRowIndex), 90);
            DrawTextCenter(ArrayVM.Speakers[speakerIndex].BoxActualString, fontAriel8, new Point(ANGLE_COL_INDEX, currRowIndex), 40);
            DrawTextCenter(ArrayVM.CabinetList[speakerIndex].BoxAngleConf, fontAriel8, new Point(PIN_POSITION_COL_INDEX, currRowIndex), 60);
        }

        /// <summary>
        /// Line-array report: header and project fields, labelled frames, cabinet list, load and
        /// height values, frame names, group diagram, top-frame drawing, array plot, logo and
        /// warning overlays. The order matters, because the white warning boxes near the end must
        /// paint over the array plot.
        /// </summary>
        private void CreatePDF(PdfDocument doc)
        {
            // These strings set only the PDF document-information metadata, not visible page text.
            doc.Info.Title = "DRADETIA Line Array Calculator 3";
            doc.Info.Author = "DRADETIA Professional";

            // The page is the only one in the document. gfx, created next, stays bound to it for
            // every helper call in this method.
            page = doc.AddPage();
            page.Size = PdfSharp.PageSize.Letter;
            page.Orientation = PdfSharp.PageOrientation.Landscape;
            gfx = XGraphics.FromPdfPage(page);

            // Converts layout units to page points. Scl starts at 0.65 and is scaled relative to a
            // 1126-unit-wide layout.
            Scl = Scl * (1126.0f / PrOut.Size.Width);

            // Every custom attribute of the running assembly is scanned. If several attributes of
            // one kind were present, the last one found would win.
            foreach (Attribute attr in Assembly.GetExecutingAssembly().GetCustomAttributes(true))
            {
                if ((attr as AssemblyCopyrightAttribute) != null)
                {
                    Copyright = (attr as AssemblyCopyrightAttribute).Copyright;
                }
                else if ((attr as AssemblyTitleAttribute) != null)
                {
                    Title = (attr as AssemblyTitleAttribute).Title;
                }
            }

            DrawText(Title, fontAriel10B, PrOut.pntTitle);
            DrawText(Copyright, fontAriel7, PrOut.pntCopyright);

            // The field labels come from the layout object's own Text values. The project data
            // itself is written into the frames further down.
            DrawText(PrOut.Project.Text, fontAriel8B, PrOut.Project.Location);
            DrawText(PrOut.PrLocation.Text, fontAriel8B, PrOut.PrLocation.Location);
            DrawText(PrOut.Version.Text, fontAriel8B, PrOut.Version.Location);
            DrawText(PrOut.Date.Text, fontAriel8B, PrOut.Date.Location);
            DrawText(PrOut.Description.Text, fontAriel8B, PrOut.Description.Location);

            // The 0.1-point pen is used by DrawRect for every frame outline on this page.
            // DrawGroupsPDF and DrawInd_Groups use their own local 1.2-point pen for brackets.
            pen = new XPen(XColors.Black, 0.1);

            // Frames are stroked before their contents are written, so the text is painted on top
            // of the outlines.
            DrawRect(PrOut.rProjectP);
            DrawRect(PrOut.rLocation);
            DrawRect(PrOut.rAuthor);
            DrawRect(PrOut.rDate);
            DrawRect(PrOut.rDescription);

            // These frames make up the array-frame section of the layout. The rear-point and
            // reverse-frame frames below are conditional.
            DrawRect(PrOut.rBoxNumber);
            DrawRect(PrOut.rFrPoint);
            // The rear-point frame is drawn only for dual front-back or quad suspension, matching
            // the label drawn further down.
            if (ConfigVM.IsDualFrontBackSuspensionPoint() || ConfigVM.IsQuadSuspensionPoint())
            {
                DrawRect(PrOut.rRrPoint);
            }
            // Side-bar rigging (the *_SB values) has no reversible top frame, so the reverse-frame
            // box and its label are left out for these types.
            if ((ConfigMdl.RiggingTop != Rigging.A12_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A8_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A8_SB_2) &&
                (ConfigMdl.RiggingTop != Rigging.A6_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A6_SB_2))
            {
                DrawRect(PrOut.rRevTopFr);
            }
            // These four frames are always drawn, even when the value written into them later is
            // empty for the current rigging.
            DrawRect(PrOut.rNumberPoints);
            DrawRect(PrOut.rTopFrType);
            DrawRect(PrOut.rBottomFrType);
            DrawRect(PrOut.rExtensionBar);
            DrawRect(PrOut.rExtBarPos);

            // These frames hold the size, load, weight and height values written after the cabinet
            // list.
            DrawRect(PrOut.rTotalArrSize);
            DrawRect(PrOut.rTotalArrDepth);
            DrawRect(PrOut.rFrPointLoad);
            DrawRect(PrOut.rRrPointLoad);
            DrawRect(PrOut.rTotalWeight);
            DrawRect(PrOut.rAttachSpan);
            DrawRect(PrOut.rCableWeight);
            DrawRect(PrOut.rHighPoint);
            DrawRect(PrOut.rBottomElev);

            // These four rectangles become black title bars once DrawTextWhite fills them below.
            DrawRect(PrOut.rArrayStat);
            DrawRect(PrOut.rArrayWeight);
            DrawRect(PrOut.rArrayFrame);
            DrawRect(PrOut.rOther);

            // The cabinet-list frame, the wiring-layout frame and the overview frame. The wiring
            // frame is filled later by DrawGroupsPDF through panDrawGroups.
            DrawRect(PrOut.rBoxes);
            DrawRect(PrOut.rWiringLayout);
            DrawRect(PrOut.rArrayOverview);

            // When auto-naming is on and no name is set, "Untitled" is shown instead of a blank
            // field.
            DrawTextRectLeft(OptionsMdl.AutoSaveProjectName && string.IsNullOrWhiteSpace(ProjMdl.Name) ? "Untitled" : ProjMdl.Name, fontAriel8, PrOut.rProjectP);
            // These fields are left-aligned with a small inset and are not clipped. The
            // description alone wraps across lines.
            DrawTextRectLeft(ProjMdl.Location, fontAriel8, PrOut.rLocation);
            DrawTextRectLeft(ProjMdl.Author, fontAriel8, PrOut.rAuthor);
            DrawTextRectLeft(ProjMdl.Date, fontAriel8, PrOut.rDate);
            DrawTextRectWrap(ProjMdl.Description, fontAriel8, PrOut.rDescription);

            // DrawTextWhite paints a black bar over the frame just stroked, then writes white
            // centered text on it.
            DrawTextWhite(PrOut.ArrayStat.Text, fontAriel8, PrOut.rArrayStat);
            DrawTextWhite(PrOut.ArrayWeight.Text, fontAriel8, PrOut.rArrayWeight);
            DrawTextWhite(PrOut.ArrayFrame.Text, fontAriel8, PrOut.rArrayFrame);
            DrawTextWhite(PrOut.Other.Text, fontAriel8, PrOut.rOther);
            DrawTextWhite(PrOut.Boxes.Text, fontAriel8, PrOut.rBoxes);
            DrawTextWhite(PrOut.WiringLayout.Text, fontAriel8, PrOut.rWiringLayout);
            DrawTextWhite(PrOut.ArrayOverview.Text, fontAriel8, PrOut.rArrayOverview);

            // Each label is drawn at its own layout point, independently of the frame whose value
            // it names.
            DrawText(PrOut.BoxNumber.Text, fontAriel8B, PrOut.BoxNumber.Location);
            DrawText(PrOut.TotalArrSize.Text, fontAriel8B, PrOut.TotalArrSize.Location);
            DrawText(PrOut.TotalArrDepth.Text, fontAriel8B, PrOut.TotalArrDepth.Location);
            DrawText(PrOut.HighPoint.Text, fontAriel8B, PrOut.HighPoint.Location);
            DrawText(PrOut.BottomElev.Text, fontAriel8B, PrOut.BottomElev.Location);
            DrawText(PrOut.TotalWeight.Text, fontAriel8B, PrOut.TotalWeight.Location);
            DrawText(PrOut.FrPointLoad.Text, fontAriel8B, PrOut.FrPointLoad.Location);
            DrawText(PrOut.RrPointLoad.Text, fontAriel8B, PrOut.RrPointLoad.Location);
            DrawText(PrOut.AttachSpan.Text, fontAriel8B, PrOut.AttachSpan.Location);
            DrawText(PrOut.CableWeight.Text, fontAriel8B, PrOut.CableWeight.Location);
            DrawText(PrOut.TopFrType.Text, fontAriel8B, PrOut.TopFrType.Location);
            DrawText(PrOut.NumberPoints.Text, fontAriel8B, PrOut.NumberPoints.Location);

            // This uses the same suspension test as the rear-point frame above. A single-point
            // layout therefore shows a "Pick Point:" label and no rear label.
            if (ConfigVM.IsDualFrontBackSuspensionPoint() || ConfigVM.IsQuadSuspensionPoint())
            {
                DrawText(PrOut.FrPoint.Text, fontAriel8B, PrOut.FrPoint.Location);
                DrawText(PrOut.RrPoint.Text, fontAriel8B, PrOut.RrPoint.Location);
            }
            else
            {
                DrawText("Pick Point:", fontAriel8B, PrOut.FrPoint.Location);
            }
            // This is the same side-bar exclusion list used for the reverse-frame box, so label
            // and frame appear or disappear together.
            if ((ConfigMdl.RiggingTop != Rigging.A12_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A8_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A8_SB_2) &&
                (ConfigMdl.RiggingTop != Rigging.A6_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A6_SB_2))
            {
                DrawText(PrOut.RevTopFr.Text, fontAriel8B, PrOut.RevTopFr.Location);
            }
            // The extension-bar and bottom-frame labels are printed for every cluster type, even
            // where their values stay blank.
            DrawText(PrOut.ExtensionBar.Text, fontAriel8B, PrOut.ExtensionBar.Location);
            DrawText(PrOut.ExtBarExtPos.Text, fontAriel8B, PrOut.ExtBarExtPos.Location);
            DrawText(PrOut.BottomFrType.Text, fontAriel8B, PrOut.BottomFrType.Location);

            // size is filled later by MeasureString. It is used to decide which font fits the
            // top-frame name.
            XSize size;

            // Draw ArrayMessage:
            if (Message.Length > 0)
            {
                // Message holds the block note copied at construction, or whatever Out last set.
                // It is printed in red at its fixed layout point.
                DrawTextMessage(Message, fontAriel8B, new Point(PrOut.pntMessage.X, PrOut.pntMessage.Y));
            }

            // Only the first 12 of the 13 bands are shaded.
            for (int i = 0; i < 12; i++)
            {
                // RCBoxes holds 13 bands, so the thirteenth band stays unshaded although
                // getCurrRowIndexForLineIndex can still place rows in it.
                DrawRectGray(RCBoxes[i]);
            }

            // rect is the cabinet-list frame. The column X positions are offsets from its left
            // edge.
            Rectangle rect = PrOut.rBoxes;
            // Column X positions are fixed from the left edge of rBoxes, in the order number,
            // type, pin position, angle.
            NUM_COL_INDEX = rect.X + (int)(25 / lac.dpiScale);
            // Worked example at dpiScale 1.25: number column at rect.X + 20, type at +20 more, pin
            // position at +96 more (120/1.25), angle at +80 more. The casts truncate, so at 1.5
            // the 25-unit offsets become 16.
            TYPE_COL_INDEX = NUM_COL_INDEX + (int)(NUM_COL_WIDTH / lac.dpiScale);
            PIN_POSITION_COL_INDEX = TYPE_COL_INDEX + (int)(TYPE_COL_WIDTH / lac.dpiScale);
            ANGLE_COL_INDEX = PIN_POSITION_COL_INDEX + (int)(PIN_POSITION_COL_WIDTH / lac.dpiScale);
            // DoRecalc is switched off while the config view models are rebuilt, so that rebuild
            // does not start a recalculation; the previous flag is then restored.
            bool bDoubleRecalc = lac.DoRecalc;
            lac.DoRecalc = false;
            // The rebuild runs before the row loop below, which reads ArrayVM.Speakers and
            // ArrayVM.CabinetList.
            lac.SetupConfigViewModels();
            lac.DoRecalc = bDoubleRecalc;
            // lineIndex advances once per printed row, so accessory rows push later cabinets down
            // by one line.
            int lineIndex = 0;
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                SpeakerVM speakerVM = ArrayVM.Speakers[i];

                // For flown arrays an accessory used in the calculation is listed above its
                // cabinet.
                if (ArrayMdl.IsFlown && speakerVM.AccessoryVM.ConsiderForCalculation)
                {
                    // The post-increment passes the current line to the row and then advances it,
                    // so the following cabinet row takes the next line.
                    fillRowWithAccessoryData(speakerVM.AccessoryVM, getCurrRowIndexForLineIndex(lineIndex++));
                }

                // Every cabinet gets exactly one row, whatever its accessories. Only the accessory
                // rows are conditional.
                fillRowWithBoxData(i, getCurrRowIndexForLineIndex(lineIndex++));
                // For ground stacks an accessory is listed below its cabinet. The first box also
                // gets its accessory row for the listed base/top rigging types even when that
                // accessory is not part of the calculation; that row does not advance lineIndex.
                if (ArrayMdl.ClusterType == ClusterType.GROUND_STACKED)
                {
                    // For ground stacks the accessory row follows its cabinet, the reverse of the
                    // flown order above.
                    if (speakerVM.AccessoryVM.ConsiderForCalculation)
                    {
                        fillRowWithAccessoryData(speakerVM.AccessoryVM, getCurrRowIndexForLineIndex(lineIndex++));
                    }
                    else if (i == ArrayMdl.IndexOfFirstBox)
                    {
                        if (ConfigMdl.RiggingBot == Rigging.BP_B2 ||
                           ConfigMdl.RiggingBot == Rigging.CABINET_TOP ||
                           ConfigMdl.RiggingBot == Rigging.CABINET_TOP_CBT_FRONT ||
                           ConfigMdl.RiggingBot == Rigging.CABINET_TOP_CBT_REAR ||
                           ConfigMdl.RiggingBot == Rigging.CABINET_TOP_CBT_LA_FRONT ||
                           ConfigMdl.RiggingBot == Rigging.CABINET_TOP_CBT_LA_REAR ||
                           ConfigMdl.RiggingBot == Rigging.SELF_POWERED_B2 ||
                           ConfigMdl.RiggingBot == Rigging.SELF_POWERED_CBT_FRONT ||
                           ConfigMdl.RiggingBot == Rigging.SELF_POWERED_CBT_REAR ||
                           ConfigMdl.RiggingBot == Rigging.SELF_POWERED_CBT_LA_FRONT ||
                           ConfigMdl.RiggingBot == Rigging.SELF_POWERED_CBT_LA_REAR ||
                           ConfigMdl.RiggingBot == Rigging.VT4889_AF ||
                           ConfigMdl.RiggingBot == Rigging.VT4889_SF)
                        {
                            fillRowWithAccessoryData(speakerVM.AccessoryVM, getCurrRowIndexForLineIndex(lineIndex));
                        }
                    }
                }
            }

            // The cabinet count is written straight from the model. The array height and depth use
            // the view model's preformatted text.
            DrawTextRect(ArrayMdl.NumBoxes.ToString(), fontAriel8, PrOut.rBoxNumber);
            DrawTextRect(ConfigVM.ArrayHeightText.Text, fontAriel8, PrOut.rTotalArrSize);
            DrawTextRect(ConfigVM.ArrayDepthText.Text, fontAriel8, PrOut.rTotalArrDepth);

            // 3.281 converts metres to feet. Example: 10 m gives 32.81, shown as "32.8" with
            // Form01.
            float UCF = this.UnitsFeet ? 3.281f : 1.0f;
            // LengthSym is appended with no separator, so any spacing must already be part of the
            // symbol.
            string units = ConfigVM.LengthSym;
            float temp;

            // Bottom elevation is the top distance plus the array's minimum Y, in display units.
            temp = (ArrayMdl.VerDistTop + ArrayVM._arrayMinY) * UCF;
            // Worked example: VerDistTop 10 and _arrayMinY -4 give 6 in metres. In feet that is 6
            // × 3.281 = 19.686, printed as "19.7" followed by the length symbol.
            DrawTextRect(temp.ToString(Form01) + units, fontAriel8, PrOut.rBottomElev);

            // The high point starts from the top distance alone. Only flown arrays with a frame
            // rigging add a frame height to it.
            temp = ArrayMdl.VerDistTop * UCF;
            if (ArrayMdl.ClusterType == ClusterType.FLOWN)
            {
                // The comparison relies on the Rigging enum order: values above HOIST are frame
                // types. For those, the taller of the two top-frame heights (Y2 or Y5) is added to
                // the high point.
                if (ConfigMdl.RiggingTop > Rigging.HOIST)
                {
                    // The frame height is added after the UCF multiplication above, so it enters
                    // the sum without conversion. Example: VerDistTop 8 m, Y2 0.3 and Y5 0.5 give
                    // 8.5.
                    temp += (ConfigVM.TopFrameY2 > ConfigVM.TopFrameY5 ? ConfigVM.TopFrameY2 : ConfigVM.TopFrameY5);
                }
            }

            DrawTextRect(temp.ToString(Form01) + units, fontAriel8, PrOut.rHighPoint);

            // units is reused from here on as the weight suffix, replacing the length symbol.
            units = this.UnitsFeet ? " lbs" : " kg";
            // The cable weight is printed from the control's user text as entered, without the
            // suffix added to the other weights.
            DrawTextRect(ConfigVM.CableWeight.UserText, fontAriel8, PrOut.rCableWeight);
            temp = ConfigVM.TotalLoad;
            // The total weight uses the default float formatting, not Form01, so it can print more
            // than one decimal place.
            DrawTextRect(temp.ToString() + units, fontAriel8, PrOut.rTotalWeight);
            // When the CG is invalid, the point loads are not printed; that message is drawn
            // further down instead.
            if (ConfigMdl.PointLoadMessage.Value != "Invalid CG Location")
            {
                // A zero or negative front load is not printed. If there is a point-load message,
                // it is shown in red in the box instead.
                if (ConfigVM.FrontLoad > 0)
                {
                    temp = ConfigVM.FrontLoad;
                    DrawTextRect(temp.ToString() + units, fontAriel8, PrOut.rFrPointLoad);
                }
                else if (ConfigMdl.PointLoadMessage.Value.Length > 0)
                {
                    DrawTextMessage(ConfigMdl.PointLoadMessage.Value, fontAriel7, new Point(PrOut.rFrPointLoad.X + 4, PrOut.rFrPointLoad.Y + 4));
                }

                // The rear load has no message fallback. A zero or negative rear load simply
                // leaves the box blank.
                if (ConfigVM.RearLoad > 0)
                {
                    temp = ConfigVM.RearLoad;
                    DrawTextRect(temp.ToString() + units, fontAriel8, PrOut.rRrPointLoad);
                }
            }
            // The span is blank for hoist-only rigging, the same case that leaves the
            // number-of-points field empty below.
            if (ConfigMdl.RiggingTop != Rigging.HOIST)
            {
                DrawTextRect(ConfigVM.AttachmentPointSpan.Text, fontAriel8, PrOut.rAttachSpan);
            }
            // Quad is checked before side-by-side and front-back. Hoist-only rigging leaves the
            // field empty.
            if (ConfigVM.IsQuadSuspensionPoint())
            {
                DrawTextRect("Quad", fontAriel8, PrOut.rNumberPoints);
            }
            else if (ConfigVM.IsDualSideBySideSuspensionPoint())
            {
                DrawTextRect("Dual Side-By-Side", fontAriel8, PrOut.rNumberPoints);
            }
            else if (ConfigMdl.RiggingTop != Rigging.HOIST)
            {
                DrawTextRect(ConfigVM.IsDualFrontBackSuspensionPoint() ? "Dual Front-Back" : "Single", fontAriel8, PrOut.rNumberPoints);
            }

            // Ground stacks get no pick-point or rear-point text at all. Only the frame outlines
            // drawn earlier remain.
            if (ArrayMdl.ClusterType != ClusterType.GROUND_STACKED)
            {
                if (ConfigVM.IsDualFrontBackSuspensionPoint() || ConfigVM.IsQuadSuspensionPoint())
                {
                    if (ConfigMdl.RiggingTop == Rigging.A12_SB)
                    {
                        DrawTextRect("A12 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.A8_SB || ConfigMdl.RiggingTop == Rigging.A8_SB_2)
                    {
                        DrawTextRect("A8 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.A6_SB || ConfigMdl.RiggingTop == Rigging.A6_SB_2)
                    {
                        DrawTextRect("A6 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop != Rigging.HOIST)
                    {
                        DrawTextRect(ConfigMdl.FrontRigPoint.ToString(), fontAriel8, PrOut.rFrPoint);
                    }

                    //get the last rigging point in the frame
                    int iLastRiggingPoint = 12;
                    // The checks run in order and the first match wins. Example: an end box of A12
                    // type gives 21, an A8 end box gives 16, and a type not listed keeps 12.
                    if (ArrayMdl.BoxAtEnd.Type == BoxTypes.VTX_V20
                        || ArrayMdl.FirstBox.Type == BoxTypes.VTX_S25)
                    {
                        iLastRiggingPoint = 15;
                    }
                    else if (ArrayMdl.BoxAtEnd.Type == BoxTypes.VTX_A12
                        || ArrayMdl.BoxAtEnd.Type == BoxTypes.VTX_A12_II)
                    {
                        iLastRiggingPoint = 21;
                    }
                    else if (ArrayMdl.BoxAtEnd.Type == BoxTypes.VTX_A8
                        || ArrayMdl.BoxAtEnd.Type == BoxTypes.VTX_B18)
                    {
                        iLastRiggingPoint = 16;
                    }
                    else if (ArrayMdl.BoxAtEnd.Type == BoxTypes.SRX906LA
                        || ArrayMdl.BoxAtEnd.Type == BoxTypes.SRX910LA)
                    {
                        iLastRiggingPoint = 19;
                    }

                    // These rear-point checks use RiggingBot. The checks for the front point above
                    // use RiggingTop.
                    if (ConfigMdl.RiggingBot == Rigging.A12_SB)
                    {
                        DrawTextRect("A12 SB", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.A8_SB || ConfigMdl.RiggingTop == Rigging.A8_SB_2)
                    {
                        DrawTextRect("A8 SB", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.A6_SB || ConfigMdl.RiggingTop == Rigging.A6_SB_2)
                    {
                        DrawTextRect("A6 SB", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.V20_PB)
                    {
                        DrawTextRect("V20 PB", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.BP_DF)
                    {
                        DrawTextRect("V20 DF", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.BP_DF2)
                    {
                        // For the pull-back bottom riggings, the NONE option prints a fixed frame
                        // label. Any other option prints the numeric rear rigging point.
                        if (ConfigVM.PullBackOptions.ModelValue == PullBackOption.NONE)
                        {
                            DrawTextRect("V20 DF", fontAriel8, PrOut.rRrPoint);
                        }
                        else
                        {
                            DrawTextRect(ConfigMdl.RearRigPoint.ToString(), fontAriel8, PrOut.rRrPoint);
                        }
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.BP_DBF)
                    {
                        if (ConfigVM.PullBackOptions.ModelValue == PullBackOption.NONE)
                        {
                            DrawTextRect("V25 PB", fontAriel8, PrOut.rRrPoint);
                        }
                        else
                        {
                            DrawTextRect(ConfigMdl.RearRigPoint.ToString(), fontAriel8, PrOut.rRrPoint);
                        }
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.BP_V25)
                    {
                        if (ConfigVM.PullBackOptions.ModelValue == PullBackOption.NONE)
                        {
                            DrawTextRect("V25 PB", fontAriel8, PrOut.rRrPoint);
                        }
                        else
                        {
                            DrawTextRect(ConfigMdl.RearRigPoint.ToString(), fontAriel8, PrOut.rRrPoint);
                        }
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.VT4889_SF)
                    {
                        DrawTextRect("VT4889 SF", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingBot == Rigging.BP_PN_900)
                    {
                        DrawTextRect("SRX900 PB", fontAriel8, PrOut.rRrPoint);
                    }
                    else if (ConfigMdl.RiggingTop != Rigging.HOIST)
                    {
                        // Worked example: with an A8 end box the last point is 16, so a rear point
                        // of 16 or more prints "Lower Frame" and 15 prints "15".
                        DrawTextRect(ConfigMdl.RearRigPoint >= iLastRiggingPoint ? "Lower Frame" : ConfigMdl.RearRigPoint.ToString(), fontAriel8, PrOut.rRrPoint);
                    }
                }
                else
                {
                    // The single-point branch writes only the front field. rRrPoint was never
                    // drawn in this case, so there is nothing to fill there.
                    if (ConfigMdl.RiggingTop == Rigging.A12_SB)
                    {
                        DrawTextRect("A12 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.A8_SB)
                    {
                        DrawTextRect("A8 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.A6_SB)
                    {
                        DrawTextRect("A6 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.B28_SB)
                    {
                        DrawTextRect("B28 SB", fontAriel8, PrOut.rFrPoint);
                    }
                    else if (ConfigMdl.RiggingTop != Rigging.HOIST)
                    {
                        // FindPPnt supplies the pick-point text for single-point frames.
                        string txt = ConfigMdl.FindPPnt();
                        DrawTextRect(txt, fontAriel8, PrOut.rFrPoint);
                    }
                }
            }

            // For these top riggings the field shows extension-bar location 1 as "Front" and any
            // other value as "Rear", rather than the frame orientation.
            if (ConfigMdl.RiggingTop == Rigging.CBT_LA || ConfigMdl.RiggingTop == Rigging.C112 || ConfigMdl.RiggingTop == Rigging.VT4889_AF)
            {
                // In this branch the reverse-frame field holds the extension-bar side, so frame
                // orientation is not shown for these three riggings.
                if (ConfigMdl.ExtBarLocation == 1)
                {
                    DrawTextRect("Front", fontAriel8, PrOut.rRevTopFr);
                }
                else
                {
                    DrawTextRect("Rear", fontAriel8, PrOut.rRevTopFr);
                }
            }
            else if ((ConfigMdl.RiggingTop != Rigging.A12_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A8_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A8_SB_2) &&
                (ConfigMdl.RiggingTop != Rigging.A6_SB) &&
                (ConfigMdl.RiggingTop != Rigging.A6_SB_2))
            {
                // Hoist-only rigging leaves the field blank unless the frame is reversed. A
                // reversed orientation always prints "Reverse".
                if (ConfigVM.FrameOrientation.ModelValue == FrameOrientationType.REVERSED)
                {
                    DrawTextRect("Reverse", fontAriel8, PrOut.rRevTopFr);
                }
                else if (ConfigMdl.RiggingTop != Rigging.HOIST)
                {
                    DrawTextRect("Normal", fontAriel8, PrOut.rRevTopFr);
                }
            }

            // The extension-bar position is printed when its control is enabled, and always for
            // C124.
            if (ConfigVM.ExtBarPos.Enabled)
            {
                // The same text is printed when the control is enabled or, failing that, when the
                // top rigging is C124.
                string text = ConfigVM.ExtBarPos.Value;
                DrawTextRect(text, fontAriel8, PrOut.rExtBarPos);
            }
            else if (ConfigMdl.RiggingTop == Rigging.C124)
            {
                string text = ConfigVM.ExtBarPos.Value;
                DrawTextRect(text, fontAriel8, PrOut.rExtBarPos);
            }

            // extbar defaults to "None" for rigging types not listed in the switch statements
            // below.
            string str, extbar = "None";
            str = "";
            // Ground stacks take their values from the bottom rigging, while flown and E218 stacks
            // take them from the top rigging. Any other cluster type keeps an empty frame name and
            // "None".
            if (ArrayMdl.ClusterType == ClusterType.GROUND_STACKED)
            {
                // For ground stacks the frame name is always the no-frame name, whatever the
                // rigging.
                str = LAC.GetFrameName(FrameCtrlType.NoFrame);
                switch (ConfigMdl.RiggingBot)
                {
                    case Rigging.C218_2:
                        // ExtBarLoc index 1 means Front. Any other index, including 0, means Rear.
                        if (ConfigVM.ExtBarLoc.Index == 1)
                        {
                            extbar = "Front";
                        }
                        else
                        {
                            extbar = "Rear";
                        }
                        break;
                    case Rigging.SELF_POWERED_CBT_FRONT:
                    case Rigging.SELF_POWERED_CBT_LA_FRONT:
                    case Rigging.CABINET_TOP_CBT_FRONT:
                    case Rigging.CABINET_TOP_CBT_LA_FRONT:
                        extbar = "Front";
                        break;
                    case Rigging.SELF_POWERED_CBT_REAR:
                    case Rigging.SELF_POWERED_CBT_LA_REAR:
                    case Rigging.CABINET_TOP_CBT_REAR:
                    case Rigging.CABINET_TOP_CBT_LA_REAR:
                        extbar = "Rear";
                        break;
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.FLOWN ||
                ArrayMdl.ClusterType == ClusterType.E218_STACK)
            {
                // This instance lookup on the calculator maps the rigging enum value to the
                // displayed frame name.
                str = lac.GetFrameNameForRiggingType(ConfigMdl.RiggingTop);
                switch (ConfigMdl.RiggingTop)
                {
                    case Rigging.VT4889_AF:
                        // Shows the short frame code when the looked-up name differs from the
                        // selected top frame value.
                        if (!str.Equals(ConfigVM.ArrayFrameTop.Value))
                        {
                            str = "AF";
                        }
                        break;
                    case Rigging.VT4889_SF:
                        if (!str.Equals(ConfigVM.ArrayFrameTop.Value))
                        {
                            str = "SF";
                        }
                        break;
                    // These riggings show the side picked in the extension-bar control, with the
                    // same index rule as the ground-stack case.
                    case Rigging.C218:
                    case Rigging.C118:
                    case Rigging.C118_2:
                    case Rigging.C218_2:
                    case Rigging.CBT_LA_2:
                    case Rigging.C112_2:
                        if (ConfigVM.ExtBarLoc.Index == 1)
                        {
                            extbar = "Front";
                        }
                        else
                        {
                            extbar = "Rear";
                        }
                        break;
                    case Rigging.SELF_POWERED_CBT_FRONT:
                    case Rigging.SELF_POWERED_CBT_LA_FRONT:
                    case Rigging.CABINET_TOP_CBT_FRONT:
                    case Rigging.CABINET_TOP_CBT_LA_FRONT:
                    case Rigging.B2_FRONT:
                        extbar = "Front";
                        break;
                    case Rigging.SELF_POWERED_CBT_REAR:
                    case Rigging.SELF_POWERED_CBT_LA_REAR:
                    case Rigging.CABINET_TOP_CBT_REAR:
                    case Rigging.CABINET_TOP_CBT_LA_REAR:
                    case Rigging.B2_REAR:
                        extbar = "Rear";
                        break;
                    case Rigging.C124:
                        extbar = "Front/Rear";
                        break;
                    case Rigging.CBT:
                        extbar = "Front";
                        break;
                    // An empty string blanks the field for these riggings, which differs from the
                    // "None" default used for unlisted riggings.
                    case Rigging.A12_SB:
                    case Rigging.CBT_LA:
                    case Rigging.A8_SB:
                    case Rigging.C112:
                        extbar = "";
                        break;
                }
            }

            // Frame names wider than the box are drawn one point smaller instead of being clipped.
            size = gfx.MeasureString(str, fontAriel8);
            // Both sides are in page points: the measured string width against the box width times
            // Scl. Example: a 100-unit box at Scl 0.65 holds 65 points, so a 70-point name drops
            // to the 7-point font.
            if (size.Width > PrOut.rTopFrType.Width * Scl)
            {
                DrawTextRect(str, fontAriel7, PrOut.rTopFrType);
            }
            else
            {
                DrawTextRect(str, fontAriel8, PrOut.rTopFrType);
            }
            // extbar is written for every cluster type, so unlisted cases show "None".
            DrawTextRect(extbar, fontAriel8, PrOut.rExtensionBar);

            // The bottom frame is filled only for flown arrays. Other cluster types leave the
            // frame drawn earlier empty.
            if (ArrayMdl.IsFlown)
            {
                // The bottom-frame name comes from RiggingBot, but the VT4889 checks below compare
                // it with the top-frame value, as in the top-frame case.
                str = lac.GetFrameNameForRiggingType(ConfigMdl.RiggingBot);

                switch (ConfigMdl.RiggingBot)
                {
                    case Rigging.VT4889_AF:
                        if (!str.Equals(ConfigVM.ArrayFrameTop.Value))
                        {
                            str = "VT4889 AF";
                        }
                        break;

                    case Rigging.VT4889_SF:
                        if (!str.Equals(ConfigVM.ArrayFrameTop.Value))
                        {
                            str = "VT4889 SF";
                        }
                        break;
                }

                DrawTextRect(str, fontAriel8, PrOut.rBottomFrType);
            }

            // Red "Invalid CG Location" text is drawn inside the front-load box, which was left
            // blank above for this case.
            if (ConfigMdl.PointLoadMessage.Value.Length > 0 && ConfigMdl.PointLoadMessage.Value == "Invalid CG Location")
            {
                // The message sits 2 units inside the frame's corner, closer than the 4-unit
                // offset used for other point-load messages.
                DrawTextMessage(ConfigMdl.PointLoadMessage.Value, fontAriel8, new Point(PrOut.rFrPointLoad.X + 2, PrOut.rFrPointLoad.Y + 2));
            }

            // draw panDrawGroups
            DrawGroupsPDF(PrOut.panDrawGroups.Bounds);
            // One StringFormat is set up for the top-frame drawing and passed to
            // ConfigVM.DrawTopFrame.
            StringFormat stringformat = new StringFormat();

            using (MemoryStream imageStream = new MemoryStream())
            {
                // Create another memory bitmap and render your top control to this bitmap
                using (Bitmap bitmap = new Bitmap((int)(PrOut.panTopFrPrintout.Width) * 6, (int)(PrOut.panTopFrPrintout.Height) * 6))
                {
                    // The 600 dpi setting is written into the bitmap's metadata alongside the
                    // pixel size.
                    bitmap.SetResolution(600, 600);
                    using (Graphics gr = Graphics.FromImage(bitmap))
                    {
                        stringformat.Alignment = StringAlignment.Center;
                        stringformat.LineAlignment = StringAlignment.Near;
                        // A new Bitmap starts with all pixels transparent. Clearing it gives the
                        // embedded image an opaque white background behind the frame drawing.
                        gr.Clear(Color.White);
                        // DrawTopFrame receives the whole bitmap as its target rectangle. It works
                        // in bitmap pixels, not page points.
                        ConfigVM.DrawTopFrame(gr, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringformat);
                    }

                    // save to your memory stream
                    bitmap.Save(imageStream, ImageFormat.Bmp);
                    // Use the memory stream as image in the PDF page
                    gfx.DrawImage(XImage.FromStream(imageStream), (PrOut.panTopFrPrintout.Bounds.X * Scl) + TopMX, (PrOut.panTopFrPrintout.Bounds.Y * Scl) + TopMY,
                        PrOut.panTopFrPrintout.Width * Scl, PrOut.panTopFrPrintout.Height * Scl);
                }
            }
            // The frame is stroked after the image, so its outline stays visible on top of the
            // picture's edges.
            DrawRect(PrOut.panTopFrPrintout.Bounds);
            // The heading is centered horizontally and aligned to the top edge inside the same
            // panel frame.
            DrawTextRectTop("Top Frame Attachment Location", fontAriel9B, PrOut.panTopFrPrintout.Bounds);

            // draw array plot
            float zoomSaved = ConfigVM.ZoomConfig;

            // The zoom is forced to 1 while the plot is rendered and restored at the end of this
            // method, so the on-screen zoom does not change the printout.
            ConfigVM.ZoomConfig = 1.0f;

            // The array plot uses the same six-times pixel size as the top-frame bitmap.
            using (Bitmap bitmap = new Bitmap((int)(PrOut.panPlotPrintout.Width) * 6, (int)(PrOut.panPlotPrintout.Height) * 6))
            {
                bitmap.SetResolution(600.0f, 600.0f);

                // GetBounds reports the bitmap's rectangle in the unit passed by reference, here
                // pixels.
                GraphicsUnit gUnits = GraphicsUnit.Pixel;

                // CalcAutoZoomConfig sets _xsc and _ysc, which are then used to derive the drawing
                // extents Hgr and Wgr for this bitmap size.
                ConfigVM.CalcAutoZoomConfig(bitmap.GetBounds(ref gUnits), true);
                // Worked example: a 1200-pixel-wide bitmap with _xsc 100 gives Wgr 12. Likewise, a
                // 900-pixel-high bitmap with _ysc 100 gives Hgr 9.
                int _yg = bitmap.Height;
                int _xg = bitmap.Width;
                ConfigVM.Hgr = _yg / ConfigVM._ysc;
                ConfigVM.Wgr = _xg / ConfigVM._xsc;

                using (Graphics gr = Graphics.FromImage(bitmap))
                {
                    gr.Clear(Color.White);
                    // The plot is drawn over the white background, in the scales just computed for
                    // this bitmap.
                    ConfigVM.DrawArray(gr, true);
                }

                using (MemoryStream imageStream = new MemoryStream())
                {
                    // The bitmap is encoded as BMP into memory and embedded at the plot panel's
                    // scaled page position.
                    bitmap.Save(imageStream, ImageFormat.Bmp);

                    gfx.DrawImage(XImage.FromStream(imageStream), (PrOut.panPlotPrintout.Bounds.X * Scl) + TopMX, (PrOut.panPlotPrintout.Bounds.Y * Scl) + TopMY,
                        PrOut.panPlotPrintout.Width * Scl, PrOut.panPlotPrintout.Height * Scl);
                }
            }
            DrawRect(PrOut.panPlotPrintout.Bounds);

            Image ImageLogo = Properties.Resources.JBLlogoPrint;

            using (MemoryStream imageStream = new MemoryStream())
            {
                ImageLogo.Save(imageStream, ImageFormat.Jpeg);

                // Worked example: a logo of 600 × 300 pixels is placed at page point (40, 25) with
                // a size of 40 × 20 points. The position does not go through Scl or the top
                // offsets.
                XImage LogoImage = XImage.FromStream(imageStream);
                // The logo is drawn at one fifteenth of its pixel size at a fixed page position.
                gfx.DrawImage(LogoImage, 40.0, 25.0, ImageLogo.Width / 15.0, ImageLogo.Height / 15.0);
            }

            // Each warning first paints a white strip over the plot, then writes red text on it.
            // The X multipliers offset the text position from the plot's left edge.
            if (ConfigMdl.bErrorCoG && !lac.ErrMessage.Equals("Invalid CG Location"))
            {
                // The strip starts one twentieth of the plot height below the plot's top and is
                // that tall. Example: a 400-unit plot gives a 20-unit strip at top + 20. The
                // ErrMessage test leaves that text to the later error block, which prints
                // lac.ErrMessage.
                XRect tr = new XRect(
                    (PrOut.pntPlotPrintout.X * Scl) + TopMX,
                    ((PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20)) * Scl) + TopMY,
                    PrOut.panPlotPrintoutWidth * Scl,
                    (PrOut.panPlotPrintoutHeight / 20) * Scl);
                gfx.DrawRectangle(XBrushes.White, tr);

                DrawTextMessage("Invalid CG Location", fontAriel8B,
                    new Point((int)(1.17f * PrOut.pntPlotPrintout.X), PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20)));
            }

            if (ConfigMdl.bPushForce)
            {
                // The white strip here is one tenth of the plot height, twice the CoG strip, so it
                // can hold both warning lines. The second line sits at the one-tenth mark.
                XRect tr = new XRect(
                    (PrOut.pntPlotPrintout.X * Scl) + TopMX,
                    ((PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20)) * Scl) + TopMY,
                    PrOut.panPlotPrintoutWidth * Scl,
                    (PrOut.panPlotPrintoutHeight / 10) * Scl);
                gfx.DrawRectangle(XBrushes.White, tr);

                DrawTextMessage("WARNING: Stability Hazard! - Stack Could Become Unstable", fontAriel8B,
                    new Point((int)(1.01f * PrOut.pntPlotPrintout.X), PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20)));
                DrawTextMessage("Secure to Ground", fontAriel8B,
                    new Point((int)(1.18f * PrOut.pntPlotPrintout.X), PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 10)));
            }

            // DataChanged is called before the error text is drawn. The text is centered by
            // converting its measured page width back into layout units (width / Scl).
            if (lac.ErrMessage.Length > 0 && !ConfigMdl.bPBLoadError)
            {
                lac.DataChanged();
                XRect tr = new XRect(
                    ((PrOut.pntPlotPrintout.X + 10) * Scl) + TopMX,
                    ((PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight * 4 / 10)) * Scl) + TopMY,
                    (PrOut.panPlotPrintoutWidth - 20) * Scl,
                    (PrOut.panPlotPrintoutHeight / 20) * Scl);
                gfx.DrawRectangle(XBrushes.White, tr);
                // Worked example: plot X 100, plot width 400, and a 65-point message at Scl 0.65.
                // The text spans 100 layout units, so it starts at 100 + 200 - 50 = 250 and is
                // centered in the plot.
                XSize xsize = gfx.MeasureString(lac.ErrMessage, fontAriel8B);

                DrawTextMessage(lac.ErrMessage, fontAriel8B,
                    new Point((int)(PrOut.pntPlotPrintout.X + PrOut.panPlotPrintoutWidth / 2 - (xsize.Width / Scl) / 2),
                    (PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight * 4 / 10))));
            }

            // The pull-back load message is skipped when a CoG error is set, so only one of these
            // texts uses the strip at the one-twentieth position.
            if (ConfigMdl.bPBLoadError && !ConfigMdl.bErrorCoG)
            {
                XRect tr = new XRect(
                    (PrOut.pntPlotPrintout.X * Scl) + TopMX,
                    ((PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20)) * Scl) + TopMY,
                    PrOut.panPlotPrintoutWidth * Scl,
                    (PrOut.panPlotPrintoutHeight / 20) * Scl);
                gfx.DrawRectangle(XBrushes.White, tr);
                if (ArrayMdl.FirstBox.Type == BoxTypes.VTX_V25_II)
                {
                    // V25 II arrays pick their message from the bottom frame type. Every other
                    // first-box type uses the single message in the else branch.
                    string msg = (ConfigMdl.FrameBottom == FrameCtrlType.V20DF_EB) ? Properties.Resources.ErrorMessage4c : Properties.Resources.ErrorMessage4a;
                    XSize xsize = gfx.MeasureString(msg, fontAriel8B);

                    DrawTextMessage(msg, fontAriel8B,
                        new Point((int)(PrOut.pntPlotPrintout.X + PrOut.panPlotPrintoutWidth / 2 - (xsize.Width / Scl) / 2),
                        (PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20))));
                }
                else
                {
                    XSize xsize = gfx.MeasureString(Properties.Resources.ErrorMessage4b, fontAriel8B);

                    DrawTextMessage(Properties.Resources.ErrorMessage4b, fontAriel8B,
                        new Point((int)(PrOut.pntPlotPrintout.X + PrOut.panPlotPrintoutWidth / 2 - (xsize.Width / Scl) / 2),
                        (PrOut.pntPlotPrintout.Y + (PrOut.panPlotPrintoutHeight / 20))));
                }
            }

            // Restoring the saved zoom is the last step, after every overlay that depended on the
            // print-time zoom has been drawn.
            ConfigVM.ZoomConfig = zoomSaved;
        }

        /// <summary>
        /// GSoE report: project fields, subwoofer and container counts, array length, coverage and
        /// spacing, the subwoofer layout drawing, and the logo. The fonts declared inside this
        /// method hide the static fonts of the same name.
        /// </summary>
        private void CreatePDF2(PdfDocument doc)
        {
            // The GSoE page reuses the same metadata, page setup and Scl adjustment as the
            // line-array page. Only the layout object and the data shown differ.
            doc.Info.Title = "DRADETIA Line Array Calculator 3";
            doc.Info.Author = "DRADETIA Professional";

            page = doc.AddPage();
            page.Size = PdfSharp.PageSize.Letter;
            page.Orientation = PdfSharp.PageOrientation.Landscape;
            gfx = XGraphics.FromPdfPage(page);

            Scl = Scl * (1126.0f / PrOut.Size.Width);

            XFont fontAriel10B = new XFont("Ariel", 10, XFontStyleEx.Bold);
            XFont fontAriel7 = new XFont("Ariel", 7, XFontStyleEx.Regular);
            XFont fontAriel8 = new XFont("Ariel", 8, XFontStyleEx.Regular);
            XFont fontAriel8B = new XFont("Ariel", 8, XFontStyleEx.Bold);

            foreach (Attribute attr in Assembly.GetExecutingAssembly().GetCustomAttributes(true))
            {
                if ((attr as AssemblyCopyrightAttribute) != null)
                {
                    Copyright = (attr as AssemblyCopyrightAttribute).Copyright;
                }
                else if ((attr as AssemblyTitleAttribute) != null)
                {
                    Title = (attr as AssemblyTitleAttribute).Title;
                }
            }

            DrawText(Title, fontAriel10B, PrOut2.pntTitle);
            DrawText(Copyright, fontAriel7, PrOut2.pntCopyright);

            DrawText(PrOut2.Project.Text, fontAriel8B, PrOut2.Project.Location);
            DrawText(PrOut2.PrLocation.Text, fontAriel8B, PrOut2.PrLocation.Location);
            DrawText(PrOut2.Version.Text, fontAriel8B, PrOut2.Version.Location);
            DrawText(PrOut2.Date.Text, fontAriel8B, PrOut2.Date.Location);
            DrawText(PrOut2.Description.Text, fontAriel8B, PrOut2.Description.Location);

            // The hairline pen is set before any DrawRect call, as on the line-array page.
            pen = new XPen(XColors.Black, 0.1);

            DrawRect(PrOut2.rProjectP);
            DrawRect(PrOut2.rLocation);
            DrawRect(PrOut2.rAuthor);
            DrawRect(PrOut2.rDate);
            DrawRect(PrOut2.rDescription);

            // These eight frames hold the GSoE values. The next four become the black section
            // bars.
            DrawRect(PrOut2.rSubsNumber);
            DrawRect(PrOut2.rOrientation);
            DrawRect(PrOut2.rContNumber);
            DrawRect(PrOut2.rSubsInCont);
            DrawRect(PrOut2.rArrayLength);
            DrawRect(PrOut2.rCoverage);
            DrawRect(PrOut2.rDistance);
            DrawRect(PrOut2.rSpacing);

            DrawRect(PrOut2.rSubArrayStat);
            DrawRect(PrOut2.rContInform);
            DrawRect(PrOut2.rSubArrayLength);
            DrawRect(PrOut2.rSubSpacing);

            // The project fields follow the same rules as on the line-array page, including
            // "Untitled" for an unnamed project when auto-naming is on.
            DrawTextRectLeft(OptionsMdl.AutoSaveProjectName && string.IsNullOrWhiteSpace(ProjMdl.Name) ? "Untitled" : ProjMdl.Name, fontAriel8, PrOut2.rProjectP);
            DrawTextRectLeft(ProjMdl.Location, fontAriel8, PrOut2.rLocation);
            DrawTextRectLeft(ProjMdl.Author, fontAriel8, PrOut2.rAuthor);
            DrawTextRectLeft(ProjMdl.Date, fontAriel8, PrOut2.rDate);
            DrawTextRectWrap(ProjMdl.Description, fontAriel8, PrOut2.rDescription);

            // Here the bars use the bold local font, while the line-array page uses the regular
            // 8-point font for its bars.
            DrawTextWhite(PrOut2.SubArrayStat.Text, fontAriel8B, PrOut2.rSubArrayStat);
            DrawTextWhite(PrOut2.ContInform.Text, fontAriel8B, PrOut2.rContInform);
            DrawTextWhite(PrOut2.SubArrayLength.Text, fontAriel8B, PrOut2.rSubArrayLength);
            DrawTextWhite(PrOut2.SubSpacing.Text, fontAriel8B, PrOut2.rSubSpacing);

            DrawText(PrOut2.SubsNumber.Text, fontAriel8B, PrOut2.SubsNumber.Location);
            DrawText(PrOut2.Orientation.Text, fontAriel8B, PrOut2.Orientation.Location);
            DrawText(PrOut2.ContNumber.Text, fontAriel8B, PrOut2.ContNumber.Location);
            DrawText(PrOut2.SubsInCont.Text, fontAriel8B, PrOut2.SubsInCont.Location);
            DrawText(PrOut2.ArrayLength.Text, fontAriel8B, PrOut2.ArrayLength.Location);
            DrawText(PrOut2.Coverage.Text, fontAriel8B, PrOut2.Coverage.Location);
            DrawText(PrOut2.Distance.Text, fontAriel8B, PrOut2.Distance.Location);
            DrawText(PrOut2.Spacing.Text, fontAriel8B, PrOut2.Spacing.Location);

            // The subwoofer count is the model's box count. DrawSubs also treats it as the number
            // of speakers to lay out.
            DrawTextRect(ArrayMdl.NumBoxes.ToString(), fontAriel8, PrOut2.rSubsNumber);
            // HorizontalGSoEBoxes also switches DrawSubs between stacked containers and individual
            // on-end outlines.
            if (ArrayMdl.HorizontalGSoEBoxes)
            {
                DrawTextRect("Horizontal", fontAriel8, PrOut2.rOrientation);
            }
            else
            {
                DrawTextRect("On-end", fontAriel8, PrOut2.rOrientation);
            }

            // The container counts are pushed from the model into the view model so that their
            // ValueString reflects the current layout.
            MappingGSoEVM.NumContainers.Value = MappingGSoEMdl.numSubStacks;
            // DrawSubs reads NumContainers.Value and NumSubsPerContainer.Value, so these
            // assignments must come before the drawing below or it would size the layout from
            // stale counts.
            MappingGSoEVM.NumSubsPerContainer.Value = MappingGSoEMdl.nSubsNum;
            DrawTextRect(MappingGSoEVM.NumContainers.ValueString, fontAriel8, PrOut2.rContNumber);
            DrawTextRect(MappingGSoEVM.NumSubsPerContainer.ValueString, fontAriel8, PrOut2.rSubsInCont);
            DrawTextRect(MappingGSoEVM.SubwooferArrayLength.UserText, fontAriel8, PrOut2.rArrayLength);
            DrawTextRect(MappingGSoEVM.CoverageAngle.UserText, fontAriel8, PrOut2.rCoverage);
            DrawTextRect(MappingGSoEVM.Spacing.UserText, fontAriel8, PrOut2.rDistance);
            // This flag is read from lac.MappingMdl, not MappingGSoEMdl. DrawSubs reads the same
            // flag to choose between center-to-center and edge-to-edge dimensions.
            if (lac.MappingMdl.SubSpacingCtoC)
            {
                DrawTextRect("Center to Center", fontAriel8, PrOut2.rSpacing);
            }
            else
            {
                DrawTextRect("Edge to Edge", fontAriel8, PrOut2.rSpacing);
            }

            StringFormat stringformat = new StringFormat();

            using (MemoryStream imageStream = new MemoryStream())
            {
                // Create another memory bitmap and render your top control to this bitmap
                using (Bitmap bitmap = new Bitmap(PrOut2.panSubs.Width * 3, PrOut2.panSubs.Height * 3))
                {
                    // This bitmap is three times the panel size at 300 dpi, half the density used
                    // on the line-array page. Example: a 400 × 200 panel gives 1200 × 600 pixels.
                    bitmap.SetResolution(300, 300);
                    using (Graphics gr = Graphics.FromImage(bitmap))
                    {
                        stringformat.Alignment = StringAlignment.Center;
                        stringformat.LineAlignment = StringAlignment.Near;
                        gr.Clear(Color.White);
                        // DrawSubs receives the full bitmap as its rectangle and works in bitmap
                        // pixels. All of its offsets and percentages are relative to that size.
                        DrawSubs(gr, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    }

                    // save to your memory stream
                    bitmap.Save(imageStream, ImageFormat.Bmp);

                    // Use the memory stream as image in the PDF page
                    gfx.DrawImage(XImage.FromStream(imageStream), (PrOut2.panSubs.Bounds.X * Scl) + TopMX, (PrOut2.panSubs.Bounds.Y * Scl) + TopMY,
                        PrOut2.panSubs.Width * Scl, PrOut2.panSubs.Height * Scl);
                }
            }

            // The logo is placed exactly as on the line-array page: fixed page position and one
            // fifteenth of the pixel size.
            Image ImageLogo = Properties.Resources.JBLlogoPrint;

            using (MemoryStream imageStream = new MemoryStream())
            {
                ImageLogo.Save(imageStream, ImageFormat.Jpeg);

                XImage LogoImage = XImage.FromStream(imageStream);
                gfx.DrawImage(LogoImage, 40.0, 25.0, ImageLogo.Width / 15.0, ImageLogo.Height / 15.0);
            }
        }

        /// <summary>
        /// All drawing helpers map layout units to page points with x * Scl + TopMX and y * Scl +
        /// TopMY.
        /// </summary>
        private void DrawRect(Rectangle rect)
        {
            // Worked example at Scl 0.65: rectangle (100, 50, 200, 40) becomes a stroke at (105,
            // 52.5) with a size of 130 × 26 points.
            gfx.DrawRectangle(pen, (rect.X * Scl) + TopMX, (rect.Y * Scl) + TopMY, rect.Width * Scl, rect.Height * Scl);
        }

        private void DrawRectGray(Rectangle rect)
        {
            // The gray fill has no outline. The row bands therefore carry no border unless a frame
            // is stroked over them.
            gfx.DrawRectangle(XBrushes.LightGray, (rect.X * Scl) + TopMX, (rect.Y * Scl) + TopMY, rect.Width * Scl, rect.Height * Scl);
        }

        private void DrawText(string Text, XFont font, Point pnt)
        {
            // The box is 20% of the page width wide and zero high, so with TopLeft the text hangs
            // down from the point.
            gfx.DrawString(Text, font, XBrushes.Black, new XRect((pnt.X * Scl) + TopMX, (pnt.Y * Scl) + TopMY, page.Width * (20 / 100.0f) * Scl, 0), XStringFormats.TopLeft);
        }

        /// <summary>
        /// Worked example at Scl 0.65: column X 300 maps to 235 points, and with nW 60 the text is
        /// centered at 265 points.
        /// </summary>
        private void DrawTextCenter(string Text, XFont font, Point pnt, int nW)
        {
            // nW is a page-point width and is not multiplied by Scl, unlike the X position.
            gfx.DrawString(Text, font, XBrushes.Black, new XRect((pnt.X * Scl) + TopMX, (pnt.Y * Scl) + TopMY, nW, 0), XStringFormats.TopCenter);
        }

        /// <summary>
        /// The half-page width is scaled by Scl again. It only bounds the layout box; the text is
        /// anchored top-left from the point.
        /// </summary>
        private void DrawTextMessage(string Text, XFont font, Point pnt)
        {
            // Red text in a box half a page wide, used for warnings and messages.
            gfx.DrawString(Text, font, XBrushes.Red, new XRect((pnt.X * Scl) + TopMX, (pnt.Y * Scl) + TopMY, page.Width * 0.5 * Scl, 0), XStringFormats.TopLeft);
        }

        private void DrawTextRect(string Text, XFont font, Rectangle rect)
        {
            // Both alignments are Center, so the value sits in the middle of its frame
            // horizontally and vertically.
            XStringFormat format = new XStringFormat()
            {
                LineAlignment = XLineAlignment.Center,
                Alignment = XStringAlignment.Center
            };
            gfx.DrawString(Text, font, XBrushes.Black, new XRect((rect.X * Scl) + TopMX, (rect.Y * Scl) + TopMY, rect.Width * Scl, rect.Height * Scl), format);
        }

        /// <summary>
        /// Near alignment left-aligns the text, still centered vertically in the frame.
        /// </summary>
        private void DrawTextRectLeft(string Text, XFont font, Rectangle rect)
        {
            XStringFormat format = new XStringFormat()
            {
                LineAlignment = XLineAlignment.Center,
                Alignment = XStringAlignment.Near
            };
            // Adds a 3-point left inset so the text does not touch the frame.
            gfx.DrawString(Text, font, XBrushes.Black, new XRect((rect.X * Scl) + TopMX + 3.0f, (rect.Y * Scl) + TopMY, rect.Width * Scl, rect.Height * Scl), format);
        }

        /// <summary>
        /// Near line alignment puts the text against the frame's top edge, as used for the heading
        /// inside the top-frame panel.
        /// </summary>
        private void DrawTextRectTop(string Text, XFont font, Rectangle rect)
        {
            XStringFormat format = new XStringFormat()
            {
                LineAlignment = XLineAlignment.Near,
                Alignment = XStringAlignment.Center
            };
            gfx.DrawString(Text, font, XBrushes.Black, new XRect((rect.X * Scl) + TopMX, (rect.Y * Scl) + TopMY, rect.Width * Scl, rect.Height * Scl), format);
        }

        private void DrawTextRectWrap(string Text, XFont font, Rectangle rect)
        {
            // XTextFormatter wraps the description across lines inside the rectangle. Text beyond
            // its height is not drawn.
            XTextFormatter formatter = new XTextFormatter(gfx);
            // The 3-point inset is added to both the left and top edges, but the width and height
            // are not reduced, so the wrapping box extends 3 points past the frame on the right
            // and bottom.
            formatter.DrawString(Text, font, XBrushes.Black,
                new XRect((rect.X * Scl) + TopMX + 3.0f, (rect.Y * Scl) + TopMY + 3.0f, rect.Width * Scl, rect.Height * Scl),
                XStringFormats.TopLeft);
        }

        /// <summary>
        /// Black header bar with white centered text.
        /// </summary>
        private void DrawTextWhite(string Text, XFont font, Rectangle rect)
        {
            XStringFormat format = new XStringFormat()
            {
                LineAlignment = XLineAlignment.Center,
                Alignment = XStringAlignment.Center
            };
            // The black fill must come before the white text, or the fill would cover it.
            XRect rx = new XRect((rect.X * Scl) + TopMX, (rect.Y * Scl) + TopMY, rect.Width * Scl, rect.Height * Scl);
            gfx.DrawRectangle(XBrushes.Black, rx);
            gfx.DrawString(Text, font, XBrushes.White, rx, format);
        }

        /// <summary>
        /// Chooses the block note and the last-box pin text from cluster type, rigging and first
        /// box type. Later checks override earlier ones: for flown arrays, anything other than dual
        /// front-back suspension always ends with an empty message.
        /// </summary>
        private void Out()
        {
            // For flown arrays the first speaker's type is tested before the block note itself, so
            // a V25 II array gets a resource message even when BlockNoteFlown is empty.
            if (ArrayMdl.ClusterType == ClusterType.FLOWN)
            {
                if (ArrayMdl.Speakers[0].Type == BoxTypes.VTX_V25_II)
                {
                    if (ConfigMdl.RiggingTop == Rigging.VT4889_AF || ConfigMdl.RiggingTop == Rigging.VT4889_SF)
                    {
                        Message = Properties.Resources.BlockMessage8a;
                    }
                    else
                    {
                        Message = Properties.Resources.BlockMessage9a;
                    }
                }
                else if (BlockNoteFlown == "")
                {
                    Message = "";
                }
                else if (ConfigMdl.RiggingTop == Rigging.HOIST)
                {
                    Message = "";
                }
                else
                {
                    Message = BlockNoteFlown;
                }

                // These two ranges rely on the Rigging enum order placing the self-powered and
                // cabinet-top variants contiguously.
                if ((ConfigMdl.RiggingTop >= Rigging.SELF_POWERED_B2 && ConfigMdl.RiggingTop <= Rigging.SELF_POWERED_CBT_LA_REAR) ||
                    (ConfigMdl.RiggingTop >= Rigging.CABINET_TOP && ConfigMdl.RiggingTop <= Rigging.CABINET_TOP_CBT_LA_REAR))
                {
                    // A hoist bottom rigging clears the message for these top riggings, unless the
                    // first speaker is a V25 II.
                    if (ConfigMdl.RiggingBot == Rigging.HOIST && ArrayMdl.Speakers[0].Type != BoxTypes.VTX_V25_II)
                    {
                        Message = "";
                    }
                }

                if (!ConfigVM.IsDualFrontBackSuspensionPoint())
                {
                    Message = "";
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.GROUND_STACKED)
            {
                // For ground stacks the block note is cleared when it is empty or when the top
                // rigging is a hoist.
                if (BlockNoteGround == "")
                {
                    Message = "";
                }
                else
                {
                    Message = ConfigMdl.RiggingTop == Rigging.HOIST ? "" : BlockNoteGround;
                }

                // Self-powered bottom riggings clear the ground-stack message whatever was chosen
                // above.
                if (ConfigMdl.RiggingBot >= Rigging.SELF_POWERED_B2 && ConfigMdl.RiggingBot <= Rigging.SELF_POWERED_CBT_LA_REAR)
                {
                    Message = "";
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.GSoE)
            {
                Message = "";
            }

            // wModel is the first speaker's model index. It selects the entry in every per-model
            // table read below.
            int wModel = ArrayMdl.GetBoxModelNum(ArrayMdl.Speakers[0].Type);
            strLastBoxU = "";
            if (!ConfigVM.IsDualFrontBackSuspensionPoint())
            {
                strLastBoxU = "";
            }
            // A hoist or V20 pull-back bottom rigging empties the last-box text before any
            // cluster-type check runs.
            if (ConfigMdl.RiggingBot == Rigging.HOIST || ConfigMdl.RiggingBot == Rigging.V20_PB || ConfigMdl.RiggingBot == Rigging.V20_PB_2)
            {
                strLastBoxU = "";
            }
            else if (ArrayMdl.ClusterType != ClusterType.GROUND_STACKED && ConfigMdl.RiggingTop > Rigging.HOIST && ConfigMdl.RiggingBot > Rigging.HOIST)
            {
                // When both top and bottom riggings are frame types, every top rigging except C218
                // and A8_SB reads the pin number from the model table.
                if (ConfigMdl.RiggingTop != Rigging.C218 && ConfigMdl.RiggingTop != Rigging.A8_SB)
                {
                    // The invariant culture formats the number with a period as the decimal
                    // separator, whatever the machine's regional settings.
                    strLastBoxU = ConfigVM.Data.Lopin1_Uppin19[wModel].ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else if (ArrayMdl.ClusterType != ClusterType.GROUND_STACKED)
            {
                strLastBoxU = "";
            }
            else if (ArrayMdl.Speakers[0].Type == BoxTypes.VTX_V20 || ArrayMdl.Speakers[0].Type == BoxTypes.VTX_S28 || ArrayMdl.Speakers[0].Type == BoxTypes.VTX_V25_II)
            {
                // Ground stacks whose first cabinet is V20, S28 or V25 II get no pin text from the
                // position tables.
                strLastBoxU = "";
            }
            else
            {
                // SbSA1 selects which of eight ground-stack position tables is used. Values
                // outside 0..7 leave the text empty.
                switch (ArrayVM.SbSA1.Value)
                {
                    // Each case reads the same model index from a different table, chosen by the
                    // SbSA1 value.
                    case 0: strLastBoxU = ConfigVM.Data.GSPosition1P[wModel]; break;
                    case 1: strLastBoxU = ConfigVM.Data.GSPosition2P[wModel]; break;
                    case 2: strLastBoxU = ConfigVM.Data.GSPosition3P[wModel]; break;
                    case 3: strLastBoxU = ConfigVM.Data.GSPosition4P[wModel]; break;
                    case 4: strLastBoxU = ConfigVM.Data.GSPosition5P[wModel]; break;
                    case 5: strLastBoxU = ConfigVM.Data.GSPosition6P[wModel]; break;
                    case 6: strLastBoxU = ConfigVM.Data.GSPosition7P[wModel]; break;
                    case 7: strLastBoxU = ConfigVM.Data.GSPosition8P[wModel]; break;
                }
            }

            // For ground stacks, these box-type and rigging checks replace whatever was chosen
            // above.
            if (ArrayMdl.ClusterType == ClusterType.GROUND_STACKED)
            {
                // LastBox is checked here, while the tests above use the first speaker. This final
                // block can replace a table value with "Block" or "2".
                if (ArrayMdl.LastBox.Type == BoxTypes.VTX_V20 || ArrayMdl.LastBox.Type == BoxTypes.VTX_S25)
                {
                    strLastBoxU = "Block";
                }
                else if (ConfigMdl.RiggingBot >= Rigging.SELF_POWERED_B2)
                {
                    // Any bottom rigging at or after SELF_POWERED_B2 in the enum order reaches
                    // this branch. V25 II end boxes get "2" and the rest get "Block".
                    if (ArrayMdl.LastBox.Type == BoxTypes.VTX_V25_II)
                    {
                        strLastBoxU = "2";
                    }
                    else
                    {
                        strLastBoxU = "Block";
                    }
                }
            }
        }

        /// <summary>
        /// Draws the cabinet stack with bracket marks for each group in ColGroups. Groups hold
        /// 1-based cabinet numbers. Nothing is drawn for an empty array.
        /// </summary>
        private void DrawGroupsPDF(Rectangle rect)
        {
            // An empty array returns before any drawing, so the panel keeps only its frame.
            if (ArrayMdl.NumBoxes == 0)
            {
                return;
            }
            // m is the number of cabinet groups. The two arrays hold each group's minimum and
            // maximum cabinet number, indexed by group.
            var m = lac.ColGroups.Count;
            var overlaped = new int[m];
            var overlaped2 = new int[m];
            int i, j, k, q;

            // Each group's minimum and maximum cabinet number is recorded. If a member of a later
            // group falls inside an earlier group's range, the groups overlap: "Not Available!" is
            // shown and nothing else is drawn. The minimum starts at 1000 as a value above any
            // cabinet number.
            if (m > 1)
            {
                for (i = 0; i < m; i++)
                {
                    if (i > 0)
                    {
                        // Only groups already recorded are checked. Example: {1, 2, 3} then {3,
                        // 4}: cabinet 3 lies in 1..3, so "Not Available!" is drawn. {1, 4} then
                        // {2} also fails, because 2 lies in 1..4.
                        for (j = 0; j < lac.ColGroups[i].Count; j++)
                        {
                            q = lac.ColGroups[i][j];
                            for (k = 0; k < i; k++)
                            {
                                if ((q >= overlaped[k]) && (q <= overlaped2[k]))
                                {
                                    // This local font hides the static field of the same name. It
                                    // is only used for the overlap notice.
                                    XFont fontAriel10B = new XFont("Ariel", 10, XFontStyleEx.Bold);
                                    XStringFormat format = new XStringFormat()
                                    {
                                        LineAlignment = XLineAlignment.Center,
                                        Alignment = XStringAlignment.Center
                                    };
                                    // The notice is centered in the whole group panel, in red, and
                                    // the method returns before any cabinet is drawn.
                                    gfx.DrawString("Not Available!", fontAriel10B, XBrushes.Red,
                                        new XRect(rect.X * Scl + TopMX, rect.Y * Scl + TopMY, rect.Width * Scl, rect.Height * Scl), format);

                                    return;
                                }
                            }
                        }
                    }
                    overlaped[i] = 1000;
                    overlaped2[i] = 0;
                    for (j = 0; j < lac.ColGroups[i].Count; j++)
                    {
                        q = lac.ColGroups[i][j];
                        if (overlaped[i] > q)
                        {
                            overlaped[i] = q;
                        }

                        if (overlaped2[i] < q)
                        {
                            overlaped2[i] = q;
                        }
                    }
                }
            }

            // The cabinet images are read from the resources up front. The loops below pick among
            // them by cabinet type.
            Bitmap bmpV25 = Properties.Resources.V25;
            Bitmap bmpV20 = Properties.Resources.V20;
            Bitmap bmpS28 = Properties.Resources.S28;
            Bitmap bmpS28C = Properties.Resources.S28_C;
            Bitmap bmpS25 = Properties.Resources.S25;
            Bitmap bmpS25C = Properties.Resources.S25_C;
            Bitmap bmpA12 = Properties.Resources.A12;
            Bitmap bmpA8 = Properties.Resources.A8;
            Bitmap bmpB18 = Properties.Resources.B18;
            Bitmap bmpB18C = Properties.Resources.B18_C;
            Bitmap bmpB28 = Properties.Resources.B28;
            Bitmap bmpB28C = Properties.Resources.B28_C;
            Bitmap bmpA6 = Properties.Resources.VTX_A6;
            Bitmap bmpB15Front = Properties.Resources.VTX_B15_Front;
            Bitmap bmpB15Rear = Properties.Resources.VTX_B15_Rear;
            Bitmap bmpB15GFront = Properties.Resources.VTX_B15G_Front;
            Bitmap bmpB15GRear = Properties.Resources.VTX_B15G_Rear;
            Bitmap bmpSRX906 = Properties.Resources.SRX906LA;
            Bitmap bmpSRX910 = Properties.Resources.SRX910LA;
            Bitmap bmpSRX918Front = Properties.Resources.SRX918S_Front;
            Bitmap bmpSRX918Rear = Properties.Resources.SRX918S_Rear;
            Bitmap bmpSRX928Front = Properties.Resources.SRX928S_Front;
            Bitmap bmpSRX928Rear = Properties.Resources.SRX928S_Rear;

            // Each flag records whether at least one cabinet of that family appears in the array.
            bool IsV25 = false;
            bool IsV20 = false;
            bool IsA6 = false;
            bool IsA8 = false;
            bool IsA12 = false;
            bool IsS25 = false;
            bool IsS28 = false;
            bool IsS28C = false;
            bool IsS25C = false;
            bool IsB15 = false;
            bool IsB18 = false;
            bool IsB28 = false;
            bool IsSRX906 = false;
            bool IsSRX910 = false;
            bool IsSRX918 = false;
            bool IsSRX928 = false;

            // Records which cabinet families are present. This decides between the uniform
            // single-image path and the mixed stack path, and which image sets the width.
            for (i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                switch (ArrayMdl.Speakers[i].Type)
                {
                    case BoxTypes.VTX_V25:
                    case BoxTypes.VTX_V25_II:
                        IsV25 = true;
                        break;
                    case BoxTypes.VTX_V20:
                        IsV20 = true;
                        break;
                    case BoxTypes.VTX_S28:
                        IsS28 = true;
                        break;
                    case BoxTypes.VTX_S28_C:
                        IsS28C = true;
                        break;
                    case BoxTypes.VTX_S25:
                        IsS25 = true;
                        break;
                    case BoxTypes.VTX_S25_C:
                        IsS25C = true;
                        break;
                    case BoxTypes.VTX_A12:
                    case BoxTypes.VTX_A12_II:
                        IsA12 = true;
                        break;
                    case BoxTypes.VTX_A6:
                        IsA6 = true;
                        break;
                    case BoxTypes.VTX_A8:
                        IsA8 = true;
                        break;
                    case BoxTypes.VTX_B15_Front:
                    case BoxTypes.VTX_B15_Rear:
                    case BoxTypes.VTX_B15G_Front:
                    case BoxTypes.VTX_B15G_Rear:
                        IsB15 = true;
                        break;
                    case BoxTypes.VTX_B18:
                    case BoxTypes.VTX_B18_C:
                        IsB18 = true;
                        break;
                    case BoxTypes.VTX_B28:
                    case BoxTypes.VTX_B28_C:
                        IsB28 = true;
                        break;
                    case BoxTypes.SRX906LA:
                        IsSRX906 = true;
                        break;
                    case BoxTypes.SRX910LA:
                        IsSRX910 = true;
                        break;
                    case BoxTypes.SRX918S_Front:
                    case BoxTypes.SRX918S_Rear:
                        IsSRX918 = true;
                        break;
                    case BoxTypes.SRX928S_Front:
                    case BoxTypes.SRX928S_Rear:
                        IsSRX928 = true;
                        break;
                }
            }

            // Worked example for a 200-unit-wide panel: the images start 150 wide and xpCalc = X +
            // (180 - 150) / 2 = X + 15. The brackets then run from X + 170 to X + 190.
            float bmpWidth = (rect.Width) * 0.75f, bmpHeight;
            float exHeight = (0), calcW;

            // Stacking starts 20 units below the panel's top. Each box's center is stored in
            // YPosCalc by cabinet index.
            float xpCalc = rect.Location.X + ((rect.Width - 20) - bmpWidth) / 2, ypCalc = rect.Location.Y + 20;
            float[] YPosCalc = new float[24];

            // When the stack is one family and none of the listed companion families is present,
            // every box uses the same image and DrawInd_Groups handles the whole drawing. The
            // checks run in order, and the first match wins.
            using (MemoryStream imageStream = new MemoryStream())
            {
                // Example: A6 alone takes this path, but A6 with B18 skips it and is drawn by the
                // mixed-stack code below with per-family sizes.
                if (IsA6 && !IsB15 && !IsB18 && !IsB28)
                {
                    DrawInd_Groups(imageStream, rect, bmpA6);
                    return;
                }

                if (IsA8 && !IsB18 && !IsB28)
                {
                    DrawInd_Groups(imageStream, rect, bmpA8);
                    return;
                }

                if (IsA12 && !IsB28)
                {
                    DrawInd_Groups(imageStream, rect, bmpA12);
                    return;
                }

                if (IsV20 && !IsS25 && !IsB28 && !IsV25)
                {
                    DrawInd_Groups(imageStream, rect, bmpV20);
                    return;
                }

                // S25 arrays qualify only without the S25_C variant or V20. A mix of S25 and S25_C
                // falls through to the mixed path, where each variant gets its own image.
                if (IsS25 && !IsS25C && !IsV20)
                {
                    DrawInd_Groups(imageStream, rect, bmpS25);
                    return;
                }

                if (IsV25 && !IsS28 && !IsV20)
                {
                    DrawInd_Groups(imageStream, rect, bmpV25);
                    return;
                }

                if (IsS28 && !IsS28C && !IsV25)
                {
                    DrawInd_Groups(imageStream, rect, bmpS28);
                    return;
                }

                if (IsSRX906 && !IsSRX918 && !IsSRX928)
                {
                    DrawInd_Groups(imageStream, rect, bmpSRX906);
                    return;
                }

                if (IsSRX910 && !IsSRX918 && !IsSRX928)
                {
                    DrawInd_Groups(imageStream, rect, bmpSRX910);
                    return;
                }
            }

            // exHeight collects the natural pixel heights of all images, with the zzR and zzF
            // reductions, before any scaling.
            exHeight = 0;

            // zzF and zzR are height multipliers applied to some images when stacked. The same
            // factors are reused in the width ratios below, so the widths stay consistent with the
            // heights.
            float zzF = (0.76f), zzR = (0.392f);

            // The summed natural image height is used to check whether the stack fits vertically.
            for (i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                switch (ArrayMdl.Speakers[i].Type)
                {
                    case BoxTypes.VTX_V25:
                    case BoxTypes.VTX_V25_II:
                        exHeight += bmpV25.Height;
                        break;
                    case BoxTypes.VTX_S28:
                        exHeight += bmpS28.Height;
                        break;
                    case BoxTypes.VTX_S28_C:
                        exHeight += bmpS28C.Height;
                        break;
                    case BoxTypes.VTX_V20:
                        exHeight += bmpV20.Height;
                        break;
                    case BoxTypes.VTX_S25:
                    case BoxTypes.VTX_S25_C:
                        exHeight += bmpS25.Height;
                        break;
                    case BoxTypes.VTX_A6:
                        // The non-short-circuit | gives the same result as || here. The A6 height
                        // is reduced by zzR whenever B18 or B28 is present, which matches the
                        // reduction applied when drawing.
                        if (IsB18 | IsB28)
                        {
                            exHeight += bmpA6.Height * zzR;
                        }
                        else
                        {
                            exHeight += bmpA6.Height;
                        }
                        break;
                    case BoxTypes.VTX_A8:
                        exHeight += bmpA8.Height;
                        break;
                    case BoxTypes.VTX_A12:
                    case BoxTypes.VTX_A12_II:
                        exHeight += bmpA12.Height;
                        break;
                    case BoxTypes.VTX_B15_Front:
                    case BoxTypes.VTX_B15_Rear:
                    case BoxTypes.VTX_B15G_Front:
                    case BoxTypes.VTX_B15G_Rear:
                        exHeight += bmpB15Front.Height;
                        break;
                    case BoxTypes.VTX_B18:
                    case BoxTypes.VTX_B18_C:
                        exHeight += bmpB18.Height;
                        break;
                    case BoxTypes.VTX_B28:
                    case BoxTypes.VTX_B28_C:
                        exHeight += bmpB28.Height;
                        break;
                    case BoxTypes.SRX906LA:
                        // The SRX906 and SRX910 heights include zzF here, the same multiplier
                        // applied at drawing time, so the fit check matches what is drawn.
                        exHeight += (bmpSRX906.Height * zzF);
                        break;
                    case BoxTypes.SRX910LA:
                        exHeight += (bmpSRX910.Height * zzF);
                        break;
                    case BoxTypes.SRX918S_Front:
                    case BoxTypes.SRX918S_Rear:
                        exHeight += bmpSRX918Front.Height;
                        break;
                    case BoxTypes.SRX928S_Front:
                    case BoxTypes.SRX928S_Rear:
                        exHeight += bmpSRX928Front.Height;
                        break;
                }
            }

            float factor = 1.0f;

            // factor scales images so that the widest family in the mix fills bmpWidth (75% of the
            // panel width); narrower families are centered at proportionally smaller widths.
            if ((IsV20 | IsS25) && !(IsV25 | IsS28 | IsB28))
            {
                // The factor checks run in order and the first match wins. For example, B15 with
                // B18 takes the B15 width, and any family not listed falls back to the V25 width.
                factor = bmpWidth / bmpV20.Width;
            }
            else if (IsB15)
            {
                factor = bmpWidth / bmpB15Front.Width;
            }
            else if (IsB18)
            {
                factor = bmpWidth / bmpB18.Width;
            }
            else if (IsB28)
            {
                factor = bmpWidth / bmpB28.Width;
            }
            else if (IsSRX906 && !(IsSRX918 | IsSRX928))
            {
                factor = bmpWidth / bmpSRX906.Width;
            }
            else if (IsSRX910 && !IsSRX928)
            {
                factor = bmpWidth / bmpSRX910.Width;
            }
            else if (IsSRX918 && !IsSRX910)
            {
                factor = bmpWidth / bmpSRX918Front.Width;
            }
            else if (IsSRX928)
            {
                factor = bmpWidth / bmpSRX928Front.Width;
            }
            else
            {
                factor = bmpWidth / bmpV25.Width;
            }

            // calcW holds a height at this point: the summed natural heights times factor. The
            // variable is reused later for image widths.
            calcW = factor * exHeight;

            // If the scaled stack is taller than the panel minus a 40-unit margin, both factor and
            // width shrink by the same ratio. Example: calcW 600 in a 440-unit panel gives a ratio
            // of 400/600, so the width becomes two thirds of its previous value. The X position is
            // then re-centered.
            if (calcW > (rect.Height - 40))
            {
                factor = factor * (rect.Height - 40) / calcW;
                bmpWidth = bmpWidth * (rect.Height - 40) / calcW;
                // After shrinking, the narrower stack is re-centered using the same 20-unit right
                // reserve as before.
                xpCalc = rect.Location.X + ((rect.Width - 20) - bmpWidth) / 2;
            }

            // Each box is drawn top-down. YPosCalc keeps the vertical center of each box for the
            // group brackets; it holds 24 entries.
            for (i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                // Each box gets a fresh stream, so DrawImagePDF always encodes one bitmap into an
                // empty stream.
                using (var imageStream = new MemoryStream())
                {
                    switch (ArrayMdl.Speakers[i].Type)
                    {
                        case BoxTypes.VTX_V25:
                        case BoxTypes.VTX_V25_II:
                            bmpHeight = bmpV25.Height * factor;
                            DrawImagePDF(imageStream, bmpV25, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_S28:
                            bmpHeight = bmpS28.Height * factor;
                            DrawImagePDF(imageStream, bmpS28, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_S28_C:
                            bmpHeight = bmpS28C.Height * factor;
                            DrawImagePDF(imageStream, bmpS28C, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_V20:
                            bmpHeight = bmpV20.Height * factor;
                            // Worked example: bmpWidth 150, V20 image 80 wide and V25 image 100
                            // wide give calcW 120. The V20 is drawn 15 units in from xpCalc so it
                            // sits centered.
                            if (IsV25 | IsS28)
                            {
                                calcW = bmpWidth * bmpV20.Width / bmpV25.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpV20, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else if (IsB28)
                            {
                                calcW = bmpWidth * bmpV20.Width / bmpB28.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpV20, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpV20, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_S25:
                        case BoxTypes.VTX_S25_C:
                            bmpHeight = bmpS25.Height * factor;
                            // Both S25 variants take the S25 height. Only the image differs.
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_S25)
                            {
                                DrawImagePDF(imageStream, bmpS25, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpS25C, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_A6:
                            bmpHeight = bmpA6.Height * factor;
                            // With B18 or B28 present, both the A6 height here and its width below
                            // include zzR, so the image keeps its aspect ratio.
                            if (IsB18 | IsB28)
                            {
                                bmpHeight *= zzR;
                            }
                            if (IsB15)
                            {
                                calcW = bmpWidth * bmpA6.Width / bmpB15Front.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpA6, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else if (IsB18)
                            {
                                calcW = bmpWidth * bmpA6.Width * zzR / bmpB18.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpA6, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else if (IsB28)
                            {
                                calcW = bmpWidth * bmpA6.Width * zzR / bmpB28.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpA6, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpA6, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_A8:
                            bmpHeight = bmpA8.Height * factor;
                            if (IsB28)
                            {
                                calcW = bmpWidth * bmpA8.Width / bmpB28.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpA8, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpA8, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_A12:
                        case BoxTypes.VTX_A12_II:
                            bmpHeight = bmpA12.Height * factor;
                            if (IsB28)
                            {
                                calcW = bmpWidth * bmpA12.Width / bmpB28.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpA12, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpA12, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_B15_Front:
                        case BoxTypes.VTX_B15_Rear:
                        case BoxTypes.VTX_B15G_Front:
                        case BoxTypes.VTX_B15G_Rear:
                            bmpHeight = bmpB15Front.Height * factor;
                            // All four B15 variants use the B15 front image's height. Only the
                            // picture chosen for the box differs.
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_B15_Front)
                            {
                                DrawImagePDF(imageStream, bmpB15Front, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_B15_Rear)
                            {
                                DrawImagePDF(imageStream, bmpB15Rear, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_B15G_Front)
                            {
                                DrawImagePDF(imageStream, bmpB15GFront, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_B15G_Rear)
                            {
                                DrawImagePDF(imageStream, bmpB15GRear, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_B18:
                        case BoxTypes.VTX_B18_C:
                            bmpHeight = bmpB18.Height * factor;
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_B18)
                            {
                                DrawImagePDF(imageStream, bmpB18, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpB18C, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.VTX_B28:
                        case BoxTypes.VTX_B28_C:
                            bmpHeight = bmpB28.Height * factor;
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.VTX_B28)
                            {
                                DrawImagePDF(imageStream, bmpB28, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpB28C, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.SRX906LA:
                            // The zzF multiplier matches the one applied when summing heights. It
                            // also enters the width when SRX918 sets the scale.
                            bmpHeight = bmpSRX906.Height * zzF * factor;
                            if (IsSRX918)
                            {
                                calcW = bmpWidth * bmpSRX906.Width * zzF / bmpSRX918Front.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpSRX906, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else if (IsSRX928)
                            {
                                calcW = bmpWidth * bmpSRX906.Width / bmpSRX928Front.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpSRX906, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpSRX906, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.SRX910LA:
                            bmpHeight = bmpSRX910.Height * zzF * factor;
                            if (IsSRX928)
                            {
                                calcW = bmpWidth * bmpSRX910.Width * zzF / bmpSRX928Front.Width;
                                float alligment = (bmpWidth - calcW) / 2;
                                DrawImagePDF(imageStream, bmpSRX910, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpSRX910, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.SRX918S_Front:
                        case BoxTypes.SRX918S_Rear:
                            bmpHeight = bmpSRX918Front.Height * factor;
                            if (IsSRX910)
                            {
                                // calcW compares the SRX918 width with the zzF-scaled SRX910 width
                                // and can exceed bmpWidth. The offset then turns negative, and the
                                // wider box is still centered.
                                calcW = bmpWidth * bmpSRX918Front.Width / (bmpSRX910.Width * zzF);
                                float alligment = (bmpWidth - calcW) / 2;
                                if (ArrayMdl.Speakers[i].Type == BoxTypes.SRX918S_Front)
                                {
                                    DrawImagePDF(imageStream, bmpSRX918Front, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                                }
                                else
                                {
                                    DrawImagePDF(imageStream, bmpSRX918Rear, new RectangleF(xpCalc + alligment, ypCalc, calcW, bmpHeight));
                                }
                            }
                            else if (ArrayMdl.Speakers[i].Type == BoxTypes.SRX918S_Front)
                            {
                                DrawImagePDF(imageStream, bmpSRX918Front, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpSRX918Rear, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                        case BoxTypes.SRX928S_Front:
                        case BoxTypes.SRX928S_Rear:
                            bmpHeight = bmpSRX928Front.Height * factor;
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.SRX928S_Front)
                            {
                                DrawImagePDF(imageStream, bmpSRX928Front, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            else
                            {
                                DrawImagePDF(imageStream, bmpSRX928Rear, new RectangleF(xpCalc, ypCalc, bmpWidth, bmpHeight));
                            }
                            YPosCalc[i] = ypCalc + bmpHeight / 2;
                            ypCalc += bmpHeight;
                            break;
                    }
                }
            }

            // The brackets sit 5 units right of the stack and are 20 units long: a tick at each
            // member's center plus a vertical line joining the outermost ticks.
            float xpL = xpCalc + bmpWidth + 5, xpR = xpL + 20;

            // This local pen hides the pen field. The brackets are drawn at 1.2 points instead of
            // the 0.1-point frame hairline.
            XPen pen = new XPen(XColors.Black, 1.2);

            // Every group gets one tick per member and a vertical line between its outermost
            // ticks, whether or not the groups are in order.
            if (lac.ColGroups.Count > 0)
            {
                for (i = 0; i < lac.ColGroups.Count; i++)
                {
                    float yMin = (1000), yMax = 0;
                    for (j = 0; j < lac.ColGroups[i].Count; j++)
                    {
                        // Group entries are 1-based cabinet numbers, hence the -1.
                        k = lac.ColGroups[i][j] - 1;
                        float xy = YPosCalc[k];
                        // Each tick is a 20-unit horizontal line at the center of that cabinet's
                        // image.
                        gfx.DrawLine(pen, xpL * Scl + TopMX, xy * Scl + TopMY, xpR * Scl + TopMX, xy * Scl + TopMY);

                        if (yMin > xy)
                        {
                            yMin = xy;
                        }

                        if (yMax < xy)
                        {
                            yMax = xy;
                        }
                    }

                    // A group with a single member produces a vertical line of zero length,
                    // leaving just its tick.
                    gfx.DrawLine(pen, xpR * Scl + TopMX, yMin * Scl + TopMY, xpR * Scl + TopMX, yMax * Scl + TopMY);
                }
            }
        }

        /// <summary>
        /// Uniform-stack drawing: one image repeated NumBoxes times. Example: at a width of 300 and
        /// a 100x50 bitmap, each box is 150 high; if 10 boxes exceed rect.Height - 40 = 1000, each
        /// box becomes 100 high and the width is set from the image's aspect ratio.
        /// </summary>
        private void DrawInd_Groups(MemoryStream imageStream, Rectangle rect, Bitmap bmp)
        {
            // The image first fills 75% of the panel width, and its height follows from the
            // bitmap's aspect ratio.
            float bmpWidth = (rect.Width) * 0.75f, bmpHeight;
            bmpHeight = (bmpWidth / bmp.Width) * bmp.Height;
            float exHeight = (rect.Height - 40);
            if (bmpHeight * ArrayMdl.NumBoxes > exHeight)
            {
                // Only when the repeated stack would exceed the panel height minus 40 is the box
                // height cut to fit. The width is then recomputed to keep the aspect ratio.
                bmpHeight = exHeight / ArrayMdl.NumBoxes;
                bmpWidth = (bmpHeight / bmp.Height) * bmp.Width;
            }
            // As in DrawGroupsPDF, the stack is centered in the panel width minus 20 and starts 20
            // units below the top.
            float xpCalc = rect.Location.X + ((rect.Width - 20) - bmpWidth) / 2, ypCalc = rect.Location.Y + 20;
            // The bitmap is encoded once into the stream, and the same stream is read for each
            // box.
            bmp.Save(imageStream, ImageFormat.Bmp);
            // Boxes are placed at a uniform pitch of bmpHeight, so box i starts at ypCalc + i ×
            // bmpHeight.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                gfx.DrawImage(XImage.FromStream(imageStream), (xpCalc * Scl) + TopMX, ((ypCalc + i * bmpHeight) * Scl) + TopMY,
                    bmpWidth * Scl, bmpHeight * Scl);
            }

            float xpL = xpCalc + bmpWidth + 5, xpR = xpL + 20;

            // yCalc is the center of the first box. The tick for cabinet index k sits k box
            // heights below it.
            float yCalc = ypCalc + bmpHeight / 2;

            XPen pen = new XPen(XColors.Black, 1.2);

            if (lac.ColGroups.Count > 0)
            {
                for (int i = 0; i < lac.ColGroups.Count; i++)
                {
                    // yMin starts at float.MaxValue, so any tick position replaces it on the first
                    // member.
                    float yMin = float.MaxValue, yMax = 0;
                    for (int j = 0; j < lac.ColGroups[i].Count; j++)
                    {
                        // Group entries are 1-based cabinet numbers. Example: number 3 gives index
                        // 2, a tick two box heights below the first center.
                        int index = lac.ColGroups[i][j] - 1;
                        // Tick position = center of the first box + (cabinet index × box height).
                        float dx = yCalc + index * bmpHeight;
                        gfx.DrawLine(pen, xpL * Scl + TopMX, dx * Scl + TopMY, xpR * Scl + TopMX, dx * Scl + TopMY);

                        if (yMin > dx)
                        {
                            yMin = dx;
                        }

                        if (yMax < dx)
                        {
                            yMax = dx;
                        }
                    }

                    // The vertical line joins the topmost and bottommost ticks of the group, as in
                    // the mixed-stack path.
                    gfx.DrawLine(pen, xpR * Scl + TopMX, yMin * Scl + TopMY, xpR * Scl + TopMX, yMax * Scl + TopMY);
                }
            }
        }

        /// <summary>
        /// Encodes the bitmap into the given stream and draws it at the layout rectangle mapped to
        /// page points.
        /// </summary>
        private void DrawImagePDF(MemoryStream imageStream, Bitmap bmp, System.Drawing.RectangleF rect)
        {
            // The method writes the bitmap into the stream it receives. The stack loop hands it a
            // fresh stream for every box.
            bmp.Save(imageStream, ImageFormat.Bmp);

            gfx.DrawImage(XImage.FromStream(imageStream), (rect.X * Scl) + TopMX, (rect.Y * Scl) + TopMY,
                rect.Width * Scl, rect.Height * Scl);
        }

        /// <summary>
        /// Draws the GSoE layout, either as horizontal stacks per container or as on-end boxes. A
        /// dimension line with the array length runs below, spacing dimensions run between
        /// containers, and box names appear above each container. Speakers are laid out container
        /// by container, NumSubsPerContainer at a time.
        /// </summary>
        private void DrawSubs(System.Drawing.Graphics gr, Rectangle rect)
        {
            PointF[] pnts = new PointF[4];

            // The layout may use 80% of the bitmap width for the array length and 60% of its
            // height. exHeight also serves as the ground line's Y coordinate.
            float bmpWidth = (rect.Width) * 0.8f;
            float exHeight = (rect.Height) * 0.6f;

            // Scale maps array length to 80% of the bitmap width. It shrinks if a nominal height
            // (2 m in display units) would exceed 60% of the bitmap height.
            float Scale = bmpWidth / MappingGSoEVM.SubwooferArrayLength.Value;

            // Worked example: a 1200-pixel-wide bitmap gives 960 pixels. An array length of 12
            // gives Scale 80, and with UnitsCF 1 the nominal height is 160 pixels. That fits a
            // 600-pixel bitmap, whose limit is 360.
            float bmpHeight = 2.0f * UnitsCF * Scale;
            if (bmpHeight > exHeight)
            {
                // When the nominal height does not fit, Scale is taken from the height instead,
                // and the used width shrinks to the array length times that Scale.
                Scale = exHeight / (2.0f * UnitsCF);
                bmpWidth = Scale * MappingGSoEVM.SubwooferArrayLength.Value;
            }

            // Speakers are addressed as container × NoSubs + position, so these two counts must
            // match the model's speaker list.
            int NoCont = MappingGSoEVM.NumContainers.Value;
            int NoSubs = MappingGSoEVM.NumSubsPerContainer.Value;
            float hxx3 = 0;
            // boxHeight holds one stack height per container, in display units, for use both here
            // and in the dimension drawing.
            float[] boxHeight = new float[NoCont];
            float boxHeightMax = 0;
            int i, j, n;

            int n1, n2;
            float cut = 0;

            if (ArrayMdl.HorizontalGSoEBoxes)
            {
                for (i = 0; i < NoCont; i++)
                {
                    n = i * NoSubs;
                    // The height comes from the first speaker of the container. The stack height
                    // therefore assumes every sub in that container shares this height.
                    this.ConfigVM.Data.getValueForDimension(ArrayMdl.Speakers[n].Type, BoxDimension_.HEIGHT, out hxx3);
                    hxx3 *= this.UnitsCF;

                    // A container's stack height is the first box's height times the number of
                    // subs in it.
                    boxHeight[i] = hxx3 * NoSubs;

                    // For S28 stacks, each S28_C next to an S28 removes half of cut, where cut = 2
                    // × depth × tan(draft). This shortens the stack to match how the two cabinet
                    // shapes nest.
                    if (ArrayMdl.Speakers[n].Type == BoxTypes.VTX_S28 || ArrayMdl.Speakers[n].Type == BoxTypes.VTX_S28_C)
                    {
                        SpeakerModel Spkr = ArrayMdl.Speakers[n];
                        // Math.Tan takes radians, so Draft is treated as an angle in radians.
                        // Example: depth 0.8 and tan(Draft) 0.1 give cut 0.16, and each qualifying
                        // neighbour pair removes 0.08.
                        cut = (float)(2.0f * RiggingSpeakerModel.BoxDepth(Spkr, this.ConfigVM.Data) * this.UnitsCF *
                            Math.Tan(Spkr.Draft));

                        // The container's two end boxes are checked first, each against its one
                        // inner neighbour.
                        if (NoSubs >= 2)
                        {
                            n1 = NoSubs - 1;
                            if (ArrayMdl.Speakers[n].Type == BoxTypes.VTX_S28_C
                                && ArrayMdl.Speakers[n + 1].Type == BoxTypes.VTX_S28)
                            {
                                boxHeight[i] -= cut / 2;
                            }
                            if (ArrayMdl.Speakers[n + n1].Type == BoxTypes.VTX_S28_C
                                && ArrayMdl.Speakers[n + n1 - 1].Type == BoxTypes.VTX_S28)
                            {
                                boxHeight[i] -= cut / 2;
                            }
                        }

                        if (NoSubs > 2)
                        {
                            // Interior boxes are checked against both neighbours. Example: S28,
                            // S28_C, S28 with three subs gives 3h - cut, because the middle S28_C
                            // has an S28 on each side.
                            for (j = 1; j < (NoSubs - 1); j++)
                            {
                                n2 = n + j;
                                if (ArrayMdl.Speakers[n2].Type == BoxTypes.VTX_S28_C)
                                {
                                    if (ArrayMdl.Speakers[n2 - 1].Type == BoxTypes.VTX_S28)
                                    {
                                        boxHeight[i] -= cut / 2;
                                    }
                                    if (ArrayMdl.Speakers[n2 + 1].Type == BoxTypes.VTX_S28)
                                    {
                                        boxHeight[i] -= cut / 2;
                                    }
                                }
                            }
                        }
                    }

                    // boxHeightMax keeps the tallest container. It drives the vertical scale and
                    // the height of the spacing dimension line.
                    if (boxHeightMax < boxHeight[i])
                    {
                        boxHeightMax = boxHeight[i];
                    }
                }

                // If the tallest stack plus 20% headroom exceeds the 60% area, Scale becomes
                // exHeight / boxHeightMax, so that stack spans exactly that height. The ground
                // line exHeight then moves down to 80% of the bitmap height.
                bmpHeight = boxHeightMax * Scale;
                // Keeps 20% headroom; if the tallest stack does not fit, scale is set from the
                // tallest stack and the drawing area grows to 80% of the bitmap height.
                if (bmpHeight * 1.2f > exHeight)
                {
                    Scale = exHeight / boxHeightMax;
                    bmpWidth = Scale * MappingGSoEVM.SubwooferArrayLength.Value;
                    exHeight = (rect.Height) * 0.8f;
                }
            }

            // X positions are mirrored, measured leftward from xOffset, so that the array is
            // centered horizontally.
            float xOffset = (rect.Width + bmpWidth) / 2.0f;
            // yOffset stays 0 until the first outline is drawn, and it serves as the "not set yet"
            // marker below.
            float yOffset = 0;

            using (Pen pen = new Pen(Color.Black))
            {
                // Outlines are drawn with a 5-pixel pen. The dimension lines later switch it to 2
                // pixels.
                pen.Width = 5;
                if (ArrayMdl.HorizontalGSoEBoxes)
                {
                    for (i = 0; i < NoCont; i++)
                    {
                        n = i * NoSubs;
                        this.ConfigVM.Data.getValueForDimension(ArrayMdl.Speakers[n].Type, BoxDimension_.HEIGHT, out hxx3);
                        hxx3 *= this.UnitsCF;

                        float hyy3 = boxHeight[i];
                        float hyy4 = 0;

                        // Each container's horizontal extent comes from its first speaker's top
                        // and bottom Y, negated and measured leftward from xOffset.
                        float eyy2 = -ArrayMdl.Speakers[n].YTopOfBox * this.UnitsCF;
                        float pyy1 = -ArrayMdl.Speakers[n].YBotOfBox * this.UnitsCF;

                        for (j = 0; j < NoSubs; j++)
                        {
                            float hxx31 = hxx3;

                            n2 = n + j;
                            // Boxes are walked from the top of the stack downward. hyy4 is the
                            // current box's lower edge: its top minus one box height.
                            hyy4 = hyy3 - hxx3;

                            // Rear-facing or flipped boxes are shaded gray. S28_C boxes use
                            // heights corrected by cut so the shaded area matches the nested
                            // outline.
                            if (ArrayMdl.Speakers[n2].IsREAR || !ArrayMdl.Speakers[n2].Orientation)
                            {
                                if (ArrayMdl.Speakers[n2].Type == BoxTypes.VTX_S28_C)
                                {
                                    float hyy31 = hyy3 - cut / 2;
                                    float hyy41 = hyy4 + cut / 2;

                                    if (j == 0)
                                    {
                                        hyy31 = hyy3 - cut / 2;
                                        if (NoSubs == 1)
                                        {
                                            hyy41 = cut / 2;
                                        }
                                        else if (j < (NoSubs - 1))
                                        {
                                            if (ArrayMdl.Speakers[n2 + 1].Type == BoxTypes.VTX_S28)
                                            {
                                                hxx31 = hxx3 - cut;

                                                hyy41 = hyy31 - hxx31;
                                                hyy4 = hyy41;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (ArrayMdl.Speakers[n2 - 1].Type == BoxTypes.VTX_S28)
                                        {
                                            hyy31 = hyy3;

                                            hxx31 = hxx3 - cut;

                                            hyy41 = hyy31 - hxx31;
                                            hyy4 = hyy41 - cut / 2;
                                        }

                                        if (NoSubs > 1 && j < (NoSubs - 1))
                                        {
                                            if (ArrayMdl.Speakers[n2 + 1].Type == BoxTypes.VTX_S28)
                                            {
                                                hyy4 = hyy41;
                                            }
                                        }
                                    }
                                    if (NoSubs > 1 && j == (NoSubs - 1))
                                    {
                                        if (ArrayMdl.Speakers[n2 - 1].Type == BoxTypes.VTX_S28)
                                        {
                                            hxx31 = hxx3 - cut;

                                            hyy31 = hyy3;
                                            hyy41 = hyy31 - hxx31;
                                        }
                                    }

                                    // The polygon spans the container width between the adjusted
                                    // top and bottom heights. Heights are measured upward from the
                                    // ground line exHeight.
                                    pnts[0] = new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy31 * Scale));
                                    pnts[1] = new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy31 * Scale));
                                    pnts[2] = new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy41 * Scale));
                                    pnts[3] = new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy41 * Scale));
                                }
                                else
                                {
                                    pnts[0] = new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy3 * Scale));
                                    pnts[1] = new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy3 * Scale));
                                    pnts[2] = new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy4 * Scale));
                                    pnts[3] = new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy4 * Scale));
                                }
                                gr.FillPolygon(Brushes.LightGray, pnts);
                            }

                            // A line is drawn at the top of every box, so each box's upper edge
                            // shows as a separator within the stack.
                            gr.DrawLine(pen, new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy3 * Scale)), new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy3 * Scale)));

                            // The next box starts where this one ended, at the lower edge from
                            // hyy4.
                            hyy3 = hyy4;
                        }

                        // After the per-box lines, the whole container outline is drawn from
                        // ground to stack height.
                        hyy3 = 0;
                        // The outline runs from the ground to the container's full stack height,
                        // including any cut reductions.
                        hyy4 = boxHeight[i];
                        pnts[0] = new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy3 * Scale));
                        pnts[1] = new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy3 * Scale));
                        pnts[2] = new PointF(xOffset - (pyy1 * Scale), exHeight - (hyy4 * Scale));
                        pnts[3] = new PointF(xOffset - (eyy2 * Scale), exHeight - (hyy4 * Scale));

                        // The outline is stroked after the gray fills, so its border stays visible
                        // over them.
                        gr.DrawPolygon(pen, pnts);

                        // yOffset takes the first outline's top Y and is used as the baseline for
                        // the box-name labels.
                        if (yOffset == 0)
                        {
                            // Only the first container sets yOffset. The box-name labels for all
                            // containers share that baseline.
                            yOffset = pnts[0].Y;
                        }
                    }
                }
                else
                {
                    // In on-end mode each speaker is drawn as a four-corner outline. The model's Y
                    // values map to horizontal page positions and its X values to vertical heights
                    // above the ground line.
                    for (i = 0; i < ArrayMdl.NumBoxes; i++)
                    {
                        float eyy2 = ArrayMdl.Speakers[i].XTopOfBox * this.UnitsCF;
                        float pyy1 = ArrayMdl.Speakers[i].XBotOfBox * this.UnitsCF;
                        float eyy3 = -ArrayMdl.Speakers[i].YTopOfBox * this.UnitsCF;
                        float pyy2 = -ArrayMdl.Speakers[i].YBotOfBox * this.UnitsCF;
                        // The third and fourth corners come from the view model's _xb3, _yb3, _xb4
                        // and _yb4 arrays, indexed by speaker.
                        float pxx2 = -this.ConfigVM._xb3[i] * this.UnitsCF;
                        float eyy32 = -this.ConfigVM._yb3[i] * this.UnitsCF;
                        float pxx3 = -this.ConfigVM._xb4[i] * this.UnitsCF;
                        float eyy33 = -this.ConfigVM._yb4[i] * this.UnitsCF;

                        pnts[0] = new PointF(xOffset - (eyy3 * Scale), exHeight - (eyy2 * Scale));
                        pnts[1] = new PointF(xOffset - (pyy2 * Scale), exHeight - (pyy1 * Scale));
                        pnts[2] = new PointF(xOffset - (eyy33 * Scale), exHeight - (pxx3 * Scale));
                        pnts[3] = new PointF(xOffset - (eyy32 * Scale), exHeight - (pxx2 * Scale));

                        // In this mode the first speaker's first corner gives the label baseline.
                        if (yOffset == 0)
                        {
                            yOffset = pnts[0].Y;
                        }

                        if (ArrayMdl.Speakers[i].IsREAR || !ArrayMdl.Speakers[i].Orientation)
                        {
                            // Gray fill marks rear-facing or flipped speakers, as in the
                            // horizontal mode. The outline is stroked after it.
                            gr.FillPolygon(Brushes.LightGray, pnts);
                        }

                        gr.DrawPolygon(pen, pnts);
                    }
                }

                // All dimension lines use the thinner 2-pixel pen.
                pen.Width = 2;
                const int MEASURING_ARROWS_MARGIN = 20;
                // Worked example: xOffset 1080 with a used width of 960 gives topX 120. The
                // overall dimension runs 5% of the bitmap height below the ground line, between
                // those X values.
                float bottomY = exHeight + (rect.Height * 0.05f), topX = xOffset - bmpWidth;
                // Two vertical extension lines drop from the ground line at both ends of the
                // array, and a horizontal line joins them at bottomY.
                gr.DrawLine(pen, new PointF(xOffset, exHeight), new PointF(xOffset, bottomY));
                gr.DrawLine(pen, new PointF(topX, exHeight), new PointF(topX, bottomY));
                gr.DrawLine(pen, new PointF(topX, bottomY), new PointF(xOffset, bottomY));

                StringFormat format = new StringFormat()
                {
                    Alignment = StringAlignment.Center
                };
                // The GDI+ font is disposed when the labels are done. It is separate from the PDF
                // fonts.
                using (Font fontArial = new Font("Arial", 10))
                {
                    // The array-length text is centered under the dimension line, 20 pixels below
                    // it.
                    gr.DrawString(MappingGSoEVM.SubwooferArrayLength.UserText, fontArial,
                        Brushes.Black, (xOffset + topX) / 2.0f, bottomY + MEASURING_ARROWS_MARGIN, format);
                    // Spacing dimensions are drawn only when there are two or more containers. The
                    // center-to-center mode measures between container midpoints; the edge-to-edge
                    // mode measures between adjacent container edges. The dimension line is raised
                    // 5% of the bitmap height above the tallest point.
                    if (NoCont > 1)
                    {
                        if (lac.MappingMdl.SubSpacingCtoC)
                        {
                            // n2 is the position of the last speaker within a container. It is
                            // added to each container's first index to reach its last speaker.
                            n2 = NoSubs - 1;
                            // aly is the horizontal midpoint of the first container, halfway
                            // between its first speaker's top and its last speaker's bottom.
                            float yy = -ArrayMdl.Speakers[0].YTopOfBox * this.UnitsCF;
                            float yy1 = -ArrayMdl.Speakers[n2].YBotOfBox * this.UnitsCF;
                            float aly = (yy + yy1) / 2.0f;
                            float hyy3 = -this.ConfigVM._xb3[0] * this.UnitsCF;
                            float hyy4 = exHeight - (hyy3 * Scale);
                            float hyy5 = hyy4;
                            if (ArrayMdl.HorizontalGSoEBoxes)
                            {
                                // In horizontal mode the dimension line is raised from the tallest
                                // stack. The first vertical drops to the first container's own
                                // top.
                                hyy4 = exHeight - (boxHeightMax * Scale);
                                hyy5 = exHeight - (boxHeight[0] * Scale);
                            }
                            else
                            {
                                for (i = 1; i < NoCont; i++)
                                {
                                    n = i * NoSubs;
                                    hyy3 = -this.ConfigVM._xb3[n] * this.UnitsCF;
                                    float yy2 = exHeight - (hyy3 * Scale);
                                    if (hyy4 > yy2)
                                    {
                                        hyy4 = yy2;
                                    }
                                }
                            }
                            // The dimension line sits 5% of the bitmap height above the highest
                            // point found, and the vertical lines drop from it.
                            hyy4 -= rect.Height * 0.05f;

                            gr.DrawLine(pen, new PointF(xOffset - (aly * Scale), hyy4), new PointF(xOffset - (aly * Scale), hyy5));

                            // Each later container adds a horizontal segment from the previous
                            // midpoint to its own and a vertical drop to its top. The spacing text
                            // sits 60 pixels above the line.
                            for (i = 1; i < NoCont; i++)
                            {
                                n = i * NoSubs;
                                float yyTop = -ArrayMdl.Speakers[n].YTopOfBox * this.UnitsCF;
                                float xx = -ArrayMdl.Speakers[n + n2].YBotOfBox * this.UnitsCF;
                                float aly1 = (yyTop + xx) / 2.0f;
                                if (ArrayMdl.HorizontalGSoEBoxes)
                                {
                                    hyy3 = exHeight - (boxHeight[i] * Scale);
                                }
                                else
                                {
                                    hyy3 = -this.ConfigVM._xb3[n] * this.UnitsCF;
                                    hyy3 = exHeight - (hyy3 * Scale);
                                }
                                float xPrev = xOffset - (aly * Scale);
                                xx = xOffset - (aly1 * Scale);
                                aly = aly1;
                                gr.DrawLine(pen, new PointF(xPrev, hyy4), new PointF(xx, hyy4));
                                gr.DrawLine(pen, new PointF(xx, hyy4), new PointF(xx, hyy3));
                                gr.DrawString(MappingGSoEVM.Spacing.UserText, fontArial, Brushes.Black, (xPrev + xx) / 2.0f, hyy4 - 60, format);
                            }
                        }
                        else
                        {
                            // The edge-to-edge mode measures from the last speaker of the previous
                            // container to the first speaker of the next one, rather than between
                            // midpoints.
                            n2 = NoSubs - 1;
                            float hyy3 = -this.ConfigVM._xb4[0] * this.UnitsCF;
                            float hyy4 = exHeight - (hyy3 * Scale), hyy5, hyy6;
                            if (ArrayMdl.HorizontalGSoEBoxes)
                            {
                                hyy4 = exHeight - (boxHeightMax * Scale);
                            }
                            else
                            {
                                for (i = 1; i < NoCont; i++)
                                {
                                    n = i * NoSubs;
                                    hyy3 = -this.ConfigVM._xb3[n] * this.UnitsCF;
                                    hyy5 = exHeight - (hyy3 * Scale);
                                    if (hyy4 > hyy5)
                                    {
                                        hyy4 = hyy5;
                                    }

                                    // In on-end mode the first two speakers of each later
                                    // container are both checked, and the higher of their points
                                    // sets the line height.
                                    hyy3 = -this.ConfigVM._xb3[n + 1] * this.UnitsCF;
                                    hyy6 = exHeight - (hyy3 * Scale);
                                    if (hyy4 > hyy6)
                                    {
                                        hyy4 = hyy6;
                                    }
                                }
                            }
                            hyy4 -= rect.Height * 0.05f;
                            for (i = 1; i < NoCont; i++)
                            {
                                n = i * NoSubs;
                                // dwyPosY is the bottom edge of the previous container's last
                                // speaker, and yPosY1 is the top edge of the current container's
                                // first speaker. The spacing is drawn between these two edges.
                                float dwyPosY = -ArrayMdl.Speakers[n - 1].YBotOfBox * this.UnitsCF;
                                float yPosY1 = -ArrayMdl.Speakers[n].YTopOfBox * this.UnitsCF;
                                if (ArrayMdl.HorizontalGSoEBoxes)
                                {
                                    hyy5 = exHeight - (boxHeight[i - 1] * Scale);
                                    hyy6 = exHeight - (boxHeight[i] * Scale);
                                }
                                else
                                {
                                    float hyy10 = -this.ConfigVM._xb4[n - 1] * this.UnitsCF;
                                    float hyy11 = -this.ConfigVM._xb3[n] * this.UnitsCF;
                                    hyy5 = exHeight - (hyy10 * Scale);
                                    hyy6 = exHeight - (hyy11 * Scale);
                                }
                                float xx = xOffset - (dwyPosY * Scale);
                                float aly = xOffset - (yPosY1 * Scale);
                                gr.DrawLine(pen, new PointF(xx, hyy4), new PointF(aly, hyy4));
                                gr.DrawLine(pen, new PointF(xx, hyy4), new PointF(xx, hyy5));
                                gr.DrawLine(pen, new PointF(aly, hyy4), new PointF(aly, hyy6));
                                gr.DrawString(MappingGSoEVM.Spacing.UserText, fontArial, Brushes.Black, (xx + aly) / 2.0f, hyy4 - 60, format);
                            }
                        }
                    }

                    // s is overwritten in the loop before each use, so the label text always comes
                    // from the cabinet list.
                    string s = "G28";
                    for (i = 0; i < NoCont; i++)
                    {
                        int nn = i * NoSubs;
                        int nn1 = nn + NoSubs - 1;
                        float hyy7 = -ArrayMdl.Speakers[nn].YTopOfBox * this.UnitsCF;
                        float hyy8 = -ArrayMdl.Speakers[nn1].YBotOfBox * this.UnitsCF;
                        float aly2 = (hyy7 + hyy8) / 2.0f;
                        // Each container is labelled with the name of its first cabinet only,
                        // centered over the container's midpoint.
                        s = this.ArrayVM.CabinetList[nn].BoxName;
                        // Labels are drawn 10 pixels below the first outline's top Y, and all
                        // containers share that baseline.
                        gr.DrawString(s, fontArial, Brushes.Black, xOffset - aly2 * Scale, yOffset + 10, format);
                    }
                }
            }

            pnts = null;
        }
    }
}
