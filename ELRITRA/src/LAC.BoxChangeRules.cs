/*
 * Part of the LAC form that applies changed option settings and enforces which cabinet types may
 * sit next to each other when a box type changes. A check that finds incompatible neighbours
 * either asks the user to convert a run of boxes, through SetSpUp or SetSpDown, or puts box n back
 * to its type in dataTMprev and returns false. Bulk conversions clear DoRecalc while they change
 * boxes, then restore it and call BoxesInit followed by ConfigVM.CalcBoxes. The file also holds
 * static angle tables, a GUID cache, small helper types and delegate signatures under the dll
 * imports region.
 */
namespace ELRITRA
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Linq;
	using LACModel;
	using LACUtilities;
	using ELRITRA.ViewModel;

	public partial class LAC : Form, IFileManager, IClipboardManager, LACModel.IErrMessage, INotifyPropertyChanged
	{
		/// <summary>
		/// DoRecalc is set to true before any branch runs. In SPL mode an Isobars change restarts
		/// the colour map, saves and returns at once, so the later branches are skipped. For
		/// example, {"Isobars","Temperature"} in SPL mode never reaches AcousticRestart.
		/// </summary>
		public void DlgOptN_Apply(List<string> changedProperties)
		{
			DoRecalc = true;
			if (changedProperties.Contains("Units") || changedProperties.Contains("IsImperial"))
			{
				// Either key triggers this call, and it passes true only when the Units option is
				// Imperial.
				UnitsChange(OptionsMdl.Units == LACModel.DataUnits.Imperial);
			}
			if (MappingVM.InSPLMode && changedProperties.Contains("Isobars"))
			{
				MappingVM.RestartWorker = true;
				MappingVM.nCalcNum = 2;
				MappingVM.ColMapCalc(false);
				OptionsModelLogic.SaveProperties(OptionsMdl);
				return;
			}

			if (changedProperties.Contains("SubSpacingCtoC") && this.ArrayMdl.ClusterType == ClusterType.CUSTOM_SEPARATION)
			{
				// BoxesInit runs before CalcBoxes. After both, the array length and spacing texts
				// in Form03 are rebuilt from the new values.
				this.BoxesInit();
				this.ConfigVM.CalcBoxes();
				MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
				MappingGSoEVM.Spacing.ConstructText(Form03);
			}

			if (changedProperties.Contains("ShowErrorMessagesInAcousticalMappingPage"))
			{
				// Refreshes whichever surface is showing: the GL window in SPL mode when SPL
				// calculation is not enabled, otherwise the room panel.
				if (MappingVM.InSPLMode && !MappingVM.EnableSPLMappingCalculate)
				{
					MappingVM.MappingPanel.GLwin.Refresh();
				}
				else
				{
					MappingVM.MappingPanel.PanelRoom.Refresh();
				}
			}

			// Saving on this path covers every change except the SPL isobar case, which saves on
			// its own before it returns.
			OptionsModelLogic.SaveProperties(OptionsMdl);

			if (changedProperties.Contains("Temperature") ||
				changedProperties.Contains("Humidity"))
			{
				AcousticRestart(true);
			}
		}

		/// <summary>
		/// Returns true for every input. Its effect is limited to JUMP_PROTECTION clusters. A
		/// switch to SPLIT_RAY resets slider SbSA1 to 0 and the array angle to -15, and the last
		/// box's angle text is always set to "0", which needs NumBoxes of at least 1.
		/// </summary>
		public bool checkIfSystemTypeCanBeSwitched(SystemTypes newSystemType)
		{
			if (this.ArrayMdl.ClusterType == ClusterType.JUMP_PROTECTION)
			{
				if (SystemTypes.ANGLED_FOR_JUMP_PROTECTION != newSystemType && SystemTypes.SPLIT_RAY == newSystemType)
				{
					this.ArrayVM.SbSA1.Value = 0;
					this.ArrayMdl.Angle = -15;
				}
				this.ArrayVM.Speakers[this.ArrayMdl.NumBoxes - 1].BoxAngleString.Text = "0";
			}
			return true;
		}

		/// <summary>
		/// Shared static tables, one copy for every LAC instance. Angles7 and Angles13 hold 13
		/// ascending values each, and Angles11 and Angles12 hold 11.
		/// </summary>
		public static string strSymDeg = "°";
		public static float[] Angles7 = { 0, 0.5f, 0.75f, 1, 1.5f, 2, 2.5f, 3, 4, 5, 7.5f, 10, 12.5f };
		public static float[] Angles11 = { 0.25f, 0.5f, 1, 1.5f, 2, 2.5f, 3, 4, 6, 8, 10 };
		public static float[] Angles12 = { 0.5f, 1, 1.5f, 2, 3, 4, 6, 8, 10, 12, 15 };
		public static float[] Angles13 = { 0.5f, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
		/// <summary>
		/// Static buffers of 144 points, allocated once and shared by all instances.
		/// </summary>
		public static PointF[] _pRst = new PointF[144];
		public static PointF[] _pRend = new PointF[144];

		public void RefreshUIIfAccessoryRayWasMoved()
		{
			// The bounds check comes before the Speakers lookup. The accessory view model is
			// rebound only when the selected box's accessory is enabled.
			if (IsWithinBoundary(SelectedRay))
			{
				if (ArrayMdl.Speakers[SelectedRay].Accessory.IsEnabled)
				{
					ArrayVM.Speakers[SelectedRay].AccessoryVM.RefreshBinding();
				}
			}
		}

		/// <summary>
		/// Validation is bypassed while DoRecalc is false, which the bulk conversions below rely
		/// on, or while delays are suppressed. The array model makes the decision. Its message
		/// "A8_INVALID_CONFIG" combined with a true result means the change is allowed but the
		/// array becomes overloaded.
		/// </summary>
		public bool IsBoxChangeAllowed(int boxIndex, string newBoxTypeValue, ref string msgIfNotAllowed)
		{
			if (!DoRecalc || MappingVM.SuppressResetAllDelays)
			{
				return true;
			}

			// A box that belongs to no group (negative index) is validated as a group of one.
			int groupIndex = GetGroupIndex(boxIndex);
			int groupSize = 1;
			if (groupIndex >= 0)
			{
				groupSize = ColGroups[groupIndex].Count;
			}

			bool bRc = ArrayMdl.IsBoxChangeAllowed(MappingMdl.GetCurrentSystemType(), boxIndex, newBoxTypeValue, groupSize, ref msgIfNotAllowed);

			if (bRc && msgIfNotAllowed == "A8_INVALID_CONFIG")
			{
				// Box is allowed to be changed, but the array is no longer valid.
				// Store ErrMessage and set bBoxError to update the error message in the UI.
				ErrMessage = "Array Configuration Exceeds Safe Load Conditions";
				bBoxError = true;
				return bRc;
			}

			// If array is valid, clear error message
			if (ErrMessage == "Array Configuration Exceeds Safe Load Conditions")
			{
				ErrMessage = string.Empty;
				bBoxError = false;
			}

			return bRc;
		}

		/// <summary>
		/// All checks return true while data is being loaded, when PMSet is on, when recalculation
		/// or box checking is off, or when the array has one box. Speakers[n].Type still holds the
		/// old type. For example, with [A8D, A8D, A8D], setting box 1 to A8S finds A8D below it and
		/// offers SetSpDown. Answering Yes gives [A8D, A8S, A8S].
		/// </summary>
		private bool CheckVTX_A8(int n, LACModel.BoxTypes bt)
		{
			if (_bSetDataloc || PMSet || !DoRecalc || !_bCheckBoxes || ArrayMdl.NumBoxes <= 1)
			{
				return true;
			}
			string strType = GetStrType(bt);

			if (ArrayMdl.ClusterType == ClusterType.VTX)
			{
				if (bt == LACModel.BoxTypes.VERTEC_II_A8S && ArrayMdl.Speakers[n].Type == BoxTypes.VERTEC_II_A8D)
				{
					if (n == ArrayMdl.NumBoxes - 1)
					{
						return true;
					}
					else
					{
						if (ArrayMdl.Speakers[n + 1].Type != BoxTypes.VERTEC_II_A8D)
						{
							return true;
						}
						else
						{
							return SetSpDown(n, bt, strType);
						}
					}
				}
				else
				{
					if (bt == LACModel.BoxTypes.VERTEC_II_A8D && ArrayMdl.Speakers[n].Type == BoxTypes.VERTEC_II_A8S)
					{
						if (n == 0)
						{
							return true;
						}
						else
						{
							if (ArrayMdl.Speakers[n - 1].Type != BoxTypes.VERTEC_II_A8S)
							{
								return true;
							}
							else
							{
								return SetSpUp(n, bt, strType);
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same neighbour rule as CheckVTX_A8, applied to VERTEC_II_12 and VERTEC_II_8 without
		/// checking the cluster type. Box 12 cannot sit above an 8, and an 8 cannot sit below a 12.
		/// </summary>
		private bool CheckVTX_A12(int n, LACModel.BoxTypes bt)
		{
			if (_bSetDataloc || PMSet || !DoRecalc || !_bCheckBoxes || ArrayMdl.NumBoxes <= 1)
			{
				return true;
			}
			string strType = GetStrType(bt);

			if (bt == LACModel.BoxTypes.VERTEC_II_12 && ArrayMdl.Speakers[n].Type == BoxTypes.VERTEC_II_8)
			{
				if (n == ArrayMdl.NumBoxes - 1)
				{
					return true;
				}
				else
				{
					if (ArrayMdl.Speakers[n + 1].Type != BoxTypes.VERTEC_II_8)
					{
						return true;
					}
					else
					{
						return SetSpDown(n, bt, strType);
					}
				}
			}
			else
			{
				if (bt == LACModel.BoxTypes.VERTEC_II_8 && ArrayMdl.Speakers[n].Type == BoxTypes.VERTEC_II_12)
				{
					if (n == 0)
					{
						return true;
					}
					else
					{
						if (ArrayMdl.Speakers[n - 1].Type != BoxTypes.VERTEC_II_12)
						{
							return true;
						}
						else
						{
							return SetSpUp(n, bt, strType);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true for every box and type.
		/// </summary>
		private bool CheckVTX_V20(int n, LACModel.BoxTypes bt)
		{
			HashSet<LACModel.BoxTypes> columnSpeakers = new HashSet<LACModel.BoxTypes>();
			foreach (var grp in ArrayMdl.Speakers.GroupBy(speaker => speaker.Type))
			{
				if (grp.Key == bt)
				{
					int count = grp.Count();
					if (count > 1)
					{
						columnSpeakers.Add(grp.Key);
					}
				}
				else
				{
					columnSpeakers.Add(grp.Key);
				}
			}
			return true;
		}

		private bool CheckVTX_V25(int n, LACModel.BoxTypes bt)
		{
			if (_bSetDataloc || PMSet || !DoRecalc || !_bCheckBoxes || ArrayMdl.NumBoxes <= 1)
			{
				return true;
			}

			// Holds every type currently in the array, except that bt counts only when at least
			// two boxes already have it. The box being changed may be the sole holder of that
			// type.
			HashSet<LACModel.BoxTypes> columnSpeakers = new HashSet<LACModel.BoxTypes>();
			foreach (var grp in ArrayMdl.Speakers.GroupBy(speaker => speaker.Type))
			{
				if (grp.Key == bt)
				{
					int count = grp.Count();
					if (count > 1)
					{
						columnSpeakers.Add(grp.Key);
					}
				}
				else
				{
					columnSpeakers.Add(grp.Key);
				}
			}
			bool V25_exists = columnSpeakers.Contains(BoxTypes.VERTEC_II_V25);
			bool V20_exists = columnSpeakers.Contains(BoxTypes.VERTEC_II_V20);
			bool S28_exists = columnSpeakers.Contains(BoxTypes.VERTEC_II_S28);

			string strType = GetStrType(bt);

			if (ArrayMdl.ClusterType == ClusterType.VTX)
			{
				if (bt == LACModel.BoxTypes.VERTEC_II_V15 || bt == LACModel.BoxTypes.VERTEC_II_V18)    //V15 or V18 above S28
				{
					if (n < ArrayMdl.NumBoxes - 1 && ArrayMdl.Speakers[n + 1].Type == LACModel.BoxTypes.VERTEC_II_S28)
					{
						if (BaseMessageBox.Show(Properties.Resources.WarningVTX7 + strType + Properties.Resources.WarningVTX2,
							"WARNING:", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
						{
							// With DoRecalc false, IsBoxChangeAllowed and these checks return true
							// at once, so the per-box conversions do not prompt again. Boxes are
							// rebuilt a single time after DoRecalc is restored.
							bool temp = DoRecalc;
							DoRecalc = false;
							ArrayModelLogic.SetAllOrientation(this.ArrayMdl, true);
							for (int i = 0; i < ArrayMdl.NumBoxes; i++)
							{
								if (ArrayMdl.Speakers[i].Type != bt)
								{
									// Every box not already of type bt is converted, and its angle
									// is set as well.
									SetTypeDataAngle(i, bt);
								}
							}
							DoRecalc = temp;
							this.BoxesInit();
							ConfigVM.CalcBoxes();
						}
						else
						{
							SetBoxType(n, dataTMprev[n], false);
							return false;
						}
					}
					else
					{
						if (n > 0 && ArrayMdl.Speakers[n - 1].Type == LACModel.BoxTypes.VERTEC_II_V20)
						{
							return SetSpUp(n, bt, strType);    //set up
						}
					}
				}
				else if (bt == LACModel.BoxTypes.VERTEC_II_S28)
				{
					//S28 at the bottom...
					if (n == ArrayMdl.NumBoxes - 1)
					{
						BaseMessageBox.Show("S28 subwoofers can be suspended above V25-II cabinets. Placing S28 subwoofers under V25-II is not allowed in this configuration.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						SetBoxType(n, dataTMprev[n], false);
						return false;
					}
					//S28 above V20...
					else
					{
						if (V20_exists && n < ArrayMdl.NumBoxes - 1 && ArrayMdl.Speakers[n + 1].Type == LACModel.BoxTypes.VERTEC_II_V20)
						{
							BaseMessageBox.Show("S28 Subwoofers cannot be suspended above V20 cabinets.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							SetBoxType(n, dataTMprev[n], false);
							return false;
						}
					}

					//S28 below V15...
					if (n > 0 && ArrayMdl.Speakers[n - 1].Type == BoxTypes.VERTEC_II_V15)
					{
						return SetSpUp(n, bt, strType);    //set up
					}
				}
				else if (bt == LACModel.BoxTypes.VERTEC_II_V20)
				{
					// A V20 in the last position is accepted immediately, so the top-position and
					// under-S28 checks below apply only to boxes that have a box beneath them. For
					// example, in [V25, V25, V20], setting box 2 to V20 returns true here.
					if (n < ArrayMdl.NumBoxes - 1)
					{
						if (ArrayMdl.Speakers[n + 1].Type == BoxTypes.VERTEC_II_V15 && ArrayMdl.Speakers[0].Type == BoxTypes.VERTEC_II_V15)
						{
							return SetSpDown(n, bt, strType);    //set down
						}
						else if (ArrayMdl.Speakers[n + 1].Type == LACModel.BoxTypes.VERTEC_II_V18)
						{
							return SetSpDown(n, bt, strType);    //set down
						}

					}
					else
					{
						return true;
					}
					//V20 above V25...
					if (bt == LACModel.BoxTypes.VERTEC_II_V20)
					{
						// The n == 0 test also guards the Speakers[n - 1] lookup that follows.
						if (n == 0)
						{
							BaseMessageBox.Show("V20 cabinets can be suspended under a V25-II array using the VTX V20 DF down fill adapter. Placing V20 above V25-II cabinets is not allowed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							SetBoxType(n, dataTMprev[n], false);
							return false;
						}
						if (S28_exists && ArrayMdl.Speakers[n - 1].Type == BoxTypes.VERTEC_II_S28)

						{
							BaseMessageBox.Show("V20 cabinets cannot be suspended under S28 subwoofers.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							SetBoxType(n, dataTMprev[n], false);
							return false;
						}

					}

				}
			}
			else if (ArrayMdl.ClusterType == ClusterType.JUMP_PROTECTION)
			{
				//V15 or V18 below S28
				if (bt == LACModel.BoxTypes.VERTEC_II_V15 || bt == LACModel.BoxTypes.VERTEC_II_V18)
				{
					// In jump-protection arrays, a V15 or V18 placed under an S28 offers to
					// convert upward, and an S28 placed above a V15 offers to convert downward.
					if (n > 0 && ArrayMdl.Speakers[n - 1].Type == BoxTypes.VERTEC_II_S28)
					{
						return SetSpUp(n, bt, strType);
					}
				}
				//S28 above V15
				if (bt == LACModel.BoxTypes.VERTEC_II_S28)
				{
					if (n < ArrayMdl.NumBoxes - 1 && ArrayMdl.Speakers[n + 1].Type == BoxTypes.VERTEC_II_V15)
					{
						return SetSpDown(n, bt, strType);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// On Yes, every box from n to the bottom that is not already bt is converted without
		/// changing angles, and the method returns true. On No, box n reverts to dataTMprev[n] and
		/// the method returns false, which each check passes straight back to its caller.
		/// </summary>
		private bool SetSpDown(int n, LACModel.BoxTypes bt, string strType)
		{
			if (BaseMessageBox.Show(Properties.Resources.WarningVTX12 + strType + "?", "WARNING:", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				bool temp = DoRecalc;
				DoRecalc = false;
				for (int i = n; i < ArrayMdl.NumBoxes; i++)
				{
					if (ArrayMdl.Speakers[i].Type != bt)
					{
						SetTypeDataAngle(i, bt, false);
					}
				}
				DoRecalc = temp;
				this.BoxesInit();
				ConfigVM.CalcBoxes();
				return true;
			}
			else
			{
				SetBoxType(n, dataTMprev[n], false);
				return false;
			}

		}
		/// <summary>
		/// Works like SetSpDown, but it sets type and box data directly and leaves AngPin
		/// untouched.
		/// </summary>
		private bool SetA12SpDown(int n, LACModel.BoxTypes bt, string strType)
		{
			if (BaseMessageBox.Show(Properties.Resources.WarningVTX12 + strType + "?", "WARNING:", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				bool temp = DoRecalc;
				DoRecalc = false;
				for (int i = n; i < ArrayMdl.NumBoxes; i++)
				{
					if (ArrayMdl.Speakers[i].Type != bt)
					{
						SetBoxType(i, bt, false);
						ConfigVM.SetBoxData(i, true, true);
					}
				}
				DoRecalc = temp;
				this.BoxesInit();
				ConfigVM.CalcBoxes();
				return true;
			}
			else
			{
				SetBoxType(n, dataTMprev[n], false);
				return false;
			}

		}
		/// <summary>
		/// Unlike SetSpDown, this converts every box from n up to the top, including boxes already
		/// of type bt. Angles are not set.
		/// </summary>
		private bool SetSpUp(int n, LACModel.BoxTypes bt, string strType)
		{
			if (BaseMessageBox.Show(Properties.Resources.WarningVTX10 + strType + "?", "WARNING:", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				bool temp = DoRecalc;
				DoRecalc = false;
				for (int i = n; i >= 0; i--)
				{
					SetTypeDataAngle(i, bt, false);
				}
				DoRecalc = temp;
				this.BoxesInit();
				ConfigVM.CalcBoxes();
				return true;
			}
			else
			{
				SetBoxType(n, dataTMprev[n], false);
				return false;
			}

		}

		/// <summary>
		/// Works like SetSpUp, but it sets type and box data directly and leaves AngPin untouched.
		/// </summary>
		private bool SetA12SpUp(int n, LACModel.BoxTypes bt, string strType)
		{
			if (BaseMessageBox.Show(Properties.Resources.WarningVTX10 + strType + "?", "WARNING:", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				bool temp = DoRecalc;
				DoRecalc = false;
				for (int i = n; i >= 0; i--)
				{
					SetBoxType(i, bt, false);
					ConfigVM.SetBoxData(i, true, true);
				}
				DoRecalc = temp;
				this.BoxesInit();
				ConfigVM.CalcBoxes();
				return true;
			}
			else
			{
				SetBoxType(n, dataTMprev[n], false);
				return false;
			}

		}

		/// <summary>
		/// AngPin is always reset to 0. SetAngle runs only when setAngle is true, and never for box
		/// 0.
		/// </summary>
		public void SetTypeDataAngle(int i, LACModel.BoxTypes type, bool setAngle = true)
		{
			SetBoxType(i, type, false);
			ConfigVM.SetBoxData(i, true, true);
			this.ArrayMdl.Speakers[i].AngPin = 0;
			if (setAngle && i > 0)
			{
				SetAngle(i, type, type, true);
			}
		}

		/// <summary>
		/// Replaces every box of type from with type to. Unlike the other converters, it passes
		/// false as the last SetBoxData argument.
		/// </summary>
		private void SetBoxTypeAndData(LACModel.BoxTypes from, LACModel.BoxTypes to)
		{
			for (int i = 0; i < this.ArrayMdl.NumBoxes; i++)
			{
				if (this.ArrayMdl.Speakers[i].Type == from)
				{
					this.SetBoxType(i, to, false);
					this.ConfigVM.SetBoxData(i, true, false);
				}
			}
		}

		/// <summary>
		/// Two points per plane, matching the P1L and P2L coordinates that pSetPlane takes.
		/// </summary>
		private struct PlanesGMS
		{
			public PointF P1L;
			public PointF P2L;
		}
		public class TopFrameCoG
		{
			public PointF lacPos;
		}
		public class PostponeInvocation : IInvocationHandler
		{
			public void Invoke(Action action)
			{
				// Queues the action on the WPF application dispatcher and returns before the
				// action runs. It needs Application.Current to be non-null.
				System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
			}
		}

		/// <summary>
		/// Used to cache and track a specific array's GUID. This is designed to be contained within the top-level
		/// class containing the array an any subsequent array additions.
		/// </summary>
		public class SGFGuidCache
		{
			public Guid GroupId { get; private set; } = Guid.Empty;
			public List<Guid> ArrayIds { get; private set; } = new List<Guid>();
			/// <summary>
			/// True only when a group ID exists and at least one array ID is stored.
			/// </summary>
			private bool _hasId => GroupId != Guid.Empty && ArrayIds.Count > 0;

			public void Clear()
			{
				GroupId = Guid.Empty;
				ArrayIds.Clear();
			}

			/// <summary>
			/// Initializes the cache with default Guids for the given number of arrays.
			/// </summary>
			/// <param name="noOfArrays">Number of arrays to create Guids for.</param>
			public void Initialize(int noOfArrays)
			{
				// A first call, or a call after Clear, creates a new group ID plus noOfArrays IDs.
				// Later calls keep the existing IDs and trim or append to match. For example, 3
				// IDs followed by Initialize(5) appends two, and Initialize(2) keeps the first
				// two. Initialize(0) on an empty cache sets only GroupId, so _hasId stays false
				// and the next call replaces it.
				if (!_hasId)
				{
					GroupId = Guid.NewGuid();
					for (int i = 0; i < noOfArrays; i++)
					{
						ArrayIds.Add(Guid.NewGuid());
					}
				}
				else
				{
					// Resize on changes to the number of arrays
					if (noOfArrays < ArrayIds.Count)
					{
						// Take and ToList build a new list, so any list reference obtained earlier
						// keeps its old contents.
						ArrayIds = ArrayIds.Take(noOfArrays).ToList();
					}
					else if (noOfArrays > ArrayIds.Count)
					{
						for (int i = ArrayIds.Count; i < noOfArrays; i++)
						{
							ArrayIds.Add(Guid.NewGuid());
						}
					}
				}
			}

			public void Initialize(Guid groupId, List<Guid> arrayIds)
			{
				GroupId = groupId;
				// The caller's list is copied, so later changes to it do not affect the cache. An
				// empty group ID here leaves _hasId false.
				ArrayIds = new List<Guid>(arrayIds);
			}
		}

		public enum EChangeBoxes
		{
			IncreaseBoxes = 0,
			DecreaseBoxes = 1,

			// Other names of the same two values.
			Increment = IncreaseBoxes,
			eChangeBoxesInc = IncreaseBoxes,
			eChangeBoxesDec = DecreaseBoxes,
		}

		/// <summary>
		/// Used by LAC to determine how to efficiently invoke changes
		/// </summary>
		public interface IInvocationHandler
		{
			void Invoke(Action action);
		}

		/// <summary>
		/// Lets a field carry a bit length, at most once per field.
		/// </summary>
		[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
		private sealed class BitfieldLengthAttribute : Attribute
		{
			uint length;

			public BitfieldLengthAttribute(uint length)
			{
				this.length = length;
			}

			public uint Length { get { return length; } }
		}

		public struct Spline1Dinterpolant
		{
			public double[] C;
			public int K;
			public int N;
			public bool Periodic;
			public double[] X;
		};

		/// <summary>
		/// Both fields start at offset 0. The 36 ints cover exactly the 144 bytes of ch, so a write
		/// through one view changes the other.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		internal unsafe struct UnAttSt
		{
			[FieldOffset(0)]
			public fixed int lL[36];
			[FieldOffset(0)]
			public fixed sbyte ch[144];
		}

		#region dll imports
		/// <summary>
		/// Delegate signatures that each return int. Arrays are passed as managed arrays, and out
		/// parameters return single values. Each _Shadow variant has the same parameters as its
		/// base.
		/// </summary>
		internal delegate int pGetVersionDLL();

		public delegate int pGetCompFR(int iComp, float[] Level, float[] Phase, out float ArrivalTime);
		public delegate int pGetCompFR_Shadow(int iComp, float[] Level, float[] Phase, out float ArrivalTime);
		public delegate int pGetCompFR1(int iComp, int nFr, int nFrSub, int nFrTop, out float Level,
		   out float Phase, out float ArrivalTime);
		public delegate int pGetCompFR1_Shadow(int iComp, int nFr, int nFrSub, int nFrTop, out float Level,
		   out float Phase, out float ArrivalTime);
		public delegate int pGetCompFR4(int iComp, int nFr, int nFrSub, int nFrTop, float[] Level,
		   float[] Phase, float[] ArrivalTime, float[,] xs);
		public delegate int pGetCompFR4_Shadow(int iComp, int nFr, int nFrSub, int nFrTop, float[] Level,
		   float[] Phase, float[] ArrivalTime, float[,] xs);
		public delegate int pGetCompFR8(int iComp, int nFr, int nFrSub, int nFrTop, float[] Level, float[] Phase, float[] ArrivalTime, float[,] xs);
		public delegate int pGetCompFR8_Shadow(int iComp, int nFr, int nFrSub, int nFrTop, float[] Level, float[] Phase, float[] ArrivalTime, float[,] xs);

		internal delegate int pGetDataValue();

		private delegate void pInitLACAppData();

		public delegate int pSetFreqs(int nFrNum, int nFrSub, int nFrTop);

		internal delegate int pSetRoomParams(ref float Humid, ref float Temp);

		public delegate int pSetSeatPosition(float[] X);

		// for shadows
		public delegate int pSet4SeatPosition(float[] x1, float[] x2, float[] x3, float[] x4);

		public delegate int pSetSpPosition(float[] X, float[] A);

		internal delegate int pSetBoxesCoords(LACModel.SpeakerModel.Box[] BoxesSet);

		public delegate int pSetSpData(int[] IPValue);

		internal delegate int psupports_AVX();

		internal delegate int pSetDSP(int nDSP0, int nDSP1);

		internal delegate int pSetEQData(float[,] Gain);

		internal delegate int pSetEQDataPh(float[,] Gain, float[,] Phase);

		internal delegate int pSetNumberOfPlanes(int NumPlanes);

		internal delegate int pSetPlane(int N, float P1L_X, float P1L_Y, float P2L_X, float P2L_Y);
		#endregion
	}

	/// <summary>
	/// Holds the pair ContN and SubN, both set by the constructor.
	/// </summary>
	internal struct ContNSubN
	{
		public int ContN;
		public int SubN;
		public ContNSubN(int Cn, int Sn)
		{
			ContN = Cn;
			SubN = Sn;
		}
	}
}
