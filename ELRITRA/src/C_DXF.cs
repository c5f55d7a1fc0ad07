using System;
using System.Globalization;
using System.IO;

/// <summary>
/// A class to process Alpha3D's DXF-3DFACE file 
/// </summary>

namespace ELRITRA
{
	internal partial class DXF: IDisposable
	{
		//
		// 3DFACE DXF File Group Code
		// Group Code		Description

		// 0				String indicating the start of the entity. for a 3DFACE,
						 //it'll be the String "3DFACE"

		// 1				Text

		//2				Name: Block name, Attribute tag, Block
		//name, and Style name

		//3				Others strings

		//4				String(255 character maximum) (less for Unicode)

		//5				Entity handle; text string of up to 16 hexadecimal
		//digits

		//6				Line type name (fixed) 

		//7				Text style name (fixed)

		//8				Layer name (fixed) 

		//9          DXF: variable name identifier
		//(used only with SYMTAB tables) 

		//10-18	Primary point; this is the start point of a line or text
		//entity, center of a circle, and so forth 

		//19
		//Not defined

		//20-28	Other points, DXF: X value of primary point (followed by Y
		//and Z value codes 30-38) 

		//29
		//Not defined

		//30-38	DXF: Y and Z values of primary point	 
		//39
		//values of primary point
		//Thickness (fixed) 

		//40-48	Double-precision floating-point real values (text height,
		//scale factors, and so forth) 

		//49	Repeated double-precision floating-point real value. A
		//number of group 49 values may follow any group 40 value,
		//depending on the requirements of the

		//50-58	Angles (output in degrees to DXF files and radians through
		//AutoLISP and ObjectARX applications) 

		//59	Not defined

		//60		Integer
		//60		Entity visibility (fixed) 

		//61	60		Repetition counter

		//62	60		Color number(fixed)
		//62		60		Color number (present if not BYLAYER); zero indicates the BYBLOCK color; 256 indicates BYLAYER; a negative value indicates that the layer is off 

		//63	60		Color number
		//(when used with 90 group) 

		//64	60		Fill pattern (for objects with zero thickness)

		//(fixed) 

		//65	60		Fill pattern (for objects with zero thickness)

		//(fixed) 

		//66	60		“Entities follow” flag (fixed)

		//67	60		Space: model or paper space (fixed) 

		//68	60		VP: Identifies whether viewport is on but fully off
		//screen; is not active or is off 

		//69	60		VP: viewport identification number

		//70–79
		//Repeated integer values. A number of group 70 values may follow any
		//group 60 value, depending on the requirements of the

		//70  Integer
		//70		Flag bits; use value shown or add together for more than one attribute (field not used for 3DFACE)
		//		1 = Closed ---
		//		128 = Plinegen 

		//71	60		Integer (fixed)

		//72	60		Integer (fixed) 

		//73	60		Integer (fixed) 

		//74	60		Integer (fixed) 

		//75	60		Integer (fixed/unspecified) 

		//76	60		Integer (fixed/unspecified) 

		//77	60		Integer (fixed/unspecified) 

		//78	60		Integer (fixed/unspecified) 

		//79
		//Integer (fixed) 
		//79			Codes 70 through 78 are variable attributes available.

		//80 - 99		Exact meanings depend on specific entities or applications

		//90  Integer (Fixed only for ACIS objects)

		//90
		//Arbitrary long integer (unspecified)

		//91	60		32-bit signed (long) integer 

		//92	60		Arbitrary long integer (fixed/unspecified)

		//99
		//Arbitrary long integer (unspecified)

		//We ignore other group codes, we only extract 3DFACE entity group codes
        //

		/// <summary>
		/// Get Plane's vertex
		/// </summary>
		int Read3DFace( )
		{
			int	    nCode;
			int	    nTmp;
			PlaneData 	plane = new PlaneData( );
			plane.nIE = 0; // zero=> edge is visible
			while (true)
			{
				nCode = ReadNextSymbol( );
				// The end code is pushed back so the caller's loop reads it again and sees the
				// next entity or the end of file; without this the next entity's header would be
				// lost.
				if (nCode == -1 || nCode == 0) // -1=EOF, 0 = next entity
				{
					PushBackSymbol( );
					break;
				}

				if (nCode == 70) // plane edge attribute
				{
					// Int32.Parse and float.Parse throw on malformed text and use the invariant
					// culture, since DXF text does not depend on regional settings.
					plane.nIE = Int32.Parse(String, CultureInfo.InvariantCulture);
				}
				else if (nCode == 8) // Plane Type 
				{
					plane.Name = String;
					// Only the exact, case-sensitive layer name L1 marks a floor; any other layer,
					// including an empty name, is type 2. A face with no group 8 keeps nType 0 and
					// a null Name.
					if (String == "L1")
					{
						plane.nType = 1;		// floor
					}
					else
					{
						plane.nType = 2;		// other plane type
					}
				}
				else if (nCode >= 10 ) // skip below 10 group code
				{
					if (nCode <= 39 )
					{
						// Group codes 10-13, 20-23 and 30-33 give X, Y and Z of corners 0-3; codes
						// ending in 4-9 in the 10-39 range are skipped so the index stays within
						// Pnts. Example: 32 gives nTmp 2, base 30, so Z of corner 2.
						nTmp = nCode % 10; // x,y,z point
						if (nTmp <= 3) // 0,1,2,3
						{
							nCode = nCode - nTmp; // initial 

							if (nCode == 10) // x
							{
							    float tmp1 = float.Parse(String, CultureInfo.InvariantCulture);
							    // Values below 0.0001 in file units are set to zero before
							    // scaling, so the threshold does not change with Factor; for
							    // example 0.00005 becomes 0 while 0.0002 times a Factor of 1000
							    // becomes 0.2.
							    if (Math.Abs(tmp1) < (0.0001))
							        tmp1 = 0;
								plane.Pnts[nTmp].X = tmp1 * Factor;
							}
							else if (nCode == 20) // Y
							{
							    float tmp2 = float.Parse(String, CultureInfo.InvariantCulture);
                                if (Math.Abs(tmp2) < (0.0001))
							        tmp2 = 0;
								plane.Pnts[nTmp].Y = tmp2 * Factor;
							}
							else		// Z
							{
							    float tmp3 = float.Parse(String, CultureInfo.InvariantCulture);
							    if (Math.Abs(tmp3) < (0.0001))
							        tmp3 = 0;
								plane.Pnts[nTmp].Z = tmp3 * Factor;
							}
						}
					}
				}
			}

			// Only corner 3 is tested against corners 2 and 0, with exact float equality after
			// scaling, so near-equal corners still count as four points. A corner never written
			// keeps its zeroed Point3d value, so a face missing both corners 2 and 3 is treated as
			// a triangle.
			if (plane.Pnts[2].X == plane.Pnts[3].X  && // 3rd & 4th point are same
							plane.Pnts[2].Y ==  plane.Pnts[3].Y && 
							plane.Pnts[2].Z ==  plane.Pnts[3].Z   )
			{
				plane.nPoints = 3;
			}
			else if (plane.Pnts[0].X == plane.Pnts[3].X  && // 1st & 4th point are same
							plane.Pnts[0].Y ==  plane.Pnts[3].Y && 
							plane.Pnts[0].Z ==  plane.Pnts[3].Z   )
			{
				plane.nPoints = 3;
			}
			else
			{
				plane.nPoints = 4;
			}
			// Colour and name number start at -1 and the flags at false, for the application to
			// set later.
			plane.nR = -1;
			plane.nG = -1;
			plane.nB = -1;
			plane.nNum = -1;
			plane.bSelected = false;
			plane.bCalculated = false;
			PlaneArr.Add( plane );
			// Always returns 0; failures surface only as exceptions from parsing.
			return 0;
		} // end of Read3DFace( )
	}

	public class PlaneData
	{
		public int	nType;		// 1: floor, 2: other plane type
		public int	nPoints;	// 4: rectangle, 3: triangle
		public int	nR;			// red color component
		public int	nG;
		public int 	nB;
		public int nIE;         // Plane Edge attribute : zero=> edge is visible
		public int 	nNum;      // name number ; set by external program
		public bool	bSelected;	// set by Application program 
		public bool	bCalculated;// set by Application program
        public Point3d[]  Pnts = new Point3d[4];
        public string		Name;
		public PlaneData()
		{
		}
	}
}
