/*
 * Writes two cabinet-front variants to strBoxes as quadrilateral faces through Write3DFACE, each
 * tilted by the pointing angle of the first speaker in ArrayMdl. WriteA12_AF builds a mirrored
 * outline of 47 points per side (indices 0–46) in local (x, z) coordinates and rotates each point
 * by that angle. It then writes the flat side walls and the strips that join the left and right
 * copies. CalcFace1 computes outline points 8–41 and advances the running pair of inner points the
 * side-wall quads need, so its calls must run in index order, each followed by its two faces.
 * WriteSRX_AF draws two parallel plates placed by the configured bar position, then a two-slab
 * frame from four corner coordinates read from ConfigMdl.
 */
using LACModel;
using System;

namespace ELRITRA
{
    partial class DXF:IDisposable
    { 
        // Вывод в DXF фронта корпуса A-12AF
        private void WriteA12_AF()
        {
            // Every outline size below is an inch value divided by dHeigth. In imperial units that
            // gives dX_85 = 12 / 12 = 1 and dY_85 = 41.52 / 12 = 3.46; in metric units dHeigth is
            // scaled first, so the same ratios come out in the other unit.
            float dHeigth = 12f; // Высота обычного модуля, дюйм
            if (OptionsMdl.Units == DataUnits.METRICS) dHeigth *= M2Ft; // Если метрические единицы, то переводим дюймы в метры

            // The angle goes straight into Math.Cos and Math.Sin, so it must be in radians.
            // Speakers must hold at least one element or the indexing throws.
            float dSLAng = ArrayMdl.Speakers[0].ActualPointingAngle; // Угол наклона фронтального простого подвеса
            float dSLAng_Cos = (float)Math.Cos(dSLAng); // Косинус угла наклона фронтального простого подвеса
            float dSLAng_Sin = (float)Math.Sin(dSLAng); // Синус угла наклона фронтального простого подвеса

            // Для ускорения пишем в DXF-файл четырехугольники объемным способом
            Point3d[] Pr = new Point3d[50]; // Правая сторона профиля корпуса
            // Only indices 0 to 46 are filled. Pl holds the side at negative Y and Pr the mirror
            // copy at positive Y; corresponding entries of the two arrays always share X and Z.
            Point3d[] Pl = new Point3d[50]; // Левая сторона профиля корпуса

            // Each outline point is given as local (x, z) and rotated as X = x·cos + z·sin, Z =
            // −x·sin + z·cos. dRB is the local x shared by points 0 to 5, and dXB is the local z
            // of point 0.
            float dRB = -0.14f / dHeigth;
            float dXB = 3.46f / dHeigth;
            float dXB1 = dXB - 1.24f / dHeigth;
            float dX_85 = 12f / dHeigth;
            float dY_85 = 41.52f / dHeigth;
            float dX_50 = 2.88f / dHeigth;
            float dX_25 = 0.07f / dHeigth;
            float dX_Ruf = 3.05f / dHeigth;
            float dX_85R = 1.27f / dHeigth;
            float dX_25R = 0.08f / dHeigth;
            float dX_ZY = 0.17f / dHeigth;
            float dX_SVAR = 0.33f / dHeigth;
            float dX_TSVAR = 0.45f / dHeigth;
            float dX_TSVAR1 = 0.2f / dHeigth;
            float dX_ZSVAR1 = 0.24f / dHeigth;
            float dX_BKP1 = 0.22f / dHeigth;
            float dX_BCB = 0.5f / dHeigth;
            float dX_BP = 19.36f / dHeigth; // Длина боковой площадки корпуса, дюйм
            float dX_BPZ = dX_BP * dSLAng_Cos; // Смещение тыльной кромки боковой площадки корпуса из-за наклона стенки корпуса
            float dZ_BPZ = dX_BP * dSLAng_Sin; // Смещение тыльной кромки боковой площадки корпуса из-за наклона стенки корпуса
            // Point 0 sits at half of dX_85 on each side, so in imperial units it lies at Y =
            // ±0.5.
            float dY_Ruh = dX_85 / 2f;
            float dX_BR = 2.17f / dHeigth;
            float dX_UR = 0.67f / dHeigth;
            float dX_BK = 11.18f / dHeigth;
            float dX_BZ = 0.11f / dHeigth;
            float dX_PUF = 0.79f / dHeigth;

            Pl[0].X = dRB * dSLAng_Cos + dXB * dSLAng_Sin;
            Pl[0].Z = -dRB * dSLAng_Sin + dXB * dSLAng_Cos;
            Pl[0].Y = -dY_Ruh;
            Pr[0] = Pl[0];
            Pr[0].Y = dY_Ruh;

            // Points 46 down to 42 are copies of points 0 to 4 moved by the local offset (−dX_BP,
            // 0). Rotated, that offset becomes (−dX_BP·cos, +dX_BP·sin), which is why X is reduced
            // and Z increased. This puts them at local x = dRB − dX_BP, the same x as point 41.
            Pl[46] = Pl[0];
            Pl[46].X -= dX_BPZ; // Верхний левый выступ боковой площадки фронта
            Pl[46].Z += dZ_BPZ;
            Pr[46] = Pl[46];
            Pr[46].Y = Pr[0].Y;

            // This face closes the outline between points 46 and 0 across the full width. The loop
            // at the end adds the strips for every other consecutive pair.
            Write3DFACE(strBoxes, Pl[0], Pr[0], Pr[46], Pl[46], 0);

            // The 30° and 60° values place two intermediate points on each quarter-circle arc, so
            // every rounded corner becomes three straight segments.
            float dCos = (float)Math.Cos(Math.PI / 6);
            float dSin = (float)Math.Sin(Math.PI / 6);
            float dCos1 = (float)Math.Cos(Math.PI / 3);
            float dSin1 = (float)Math.Sin(Math.PI / 3);

            // Points 1 to 4 lie on a quarter arc of radius dX_SVAR centred at (|Y| = dY_SVAR, z =
            // dZL1). Point 1 is at z = dZL1 + r, points 2 and 3 are at 30° and 60°, and point 4 is
            // at |Y| = dY_SVAR + r = dY_Half. Imperial example: r = 0.33 / 12 = 0.0275 and dY_SVAR
            // = 1.73 − 0.0275 = 1.7025.
            float dY_SVAR = dY_85 / 2f - dX_SVAR;

            Pl[1].X = dRB * dSLAng_Cos + dXB1 * dSLAng_Sin;
            Pl[1].Z = -dRB * dSLAng_Sin + dXB1 * dSLAng_Cos;
            Pl[1].Y = -dY_SVAR;
            Pr[1] = Pl[1];
            Pr[1].Y = dY_SVAR;

            Pl[45] = Pl[1];
            Pl[45].X -= dX_BPZ;
            Pl[45].Z += dZ_BPZ;
            Pr[45] = Pl[45];
            Pr[45].Y = Pr[1].Y;
            // Each face spans from two front points to their shifted copies. The right face lists
            // its vertices in mirrored order so that both sides wind the same way relative to
            // their own half.
            Write3DFACE(strBoxes, Pl[0], Pl[46], Pl[45], Pl[1], 0);
            Write3DFACE(strBoxes, Pr[0], Pr[1], Pr[45], Pr[46], 0);

            float dYSvA = dY_SVAR + dX_SVAR * dSin;
            float dZL1 = dXB1 - dX_SVAR;
            float dZL2 = dZL1 + dX_SVAR * dCos;

            Pl[2].X = dRB * dSLAng_Cos + dZL2 * dSLAng_Sin;
            Pl[2].Z = -dRB * dSLAng_Sin + dZL2 * dSLAng_Cos;
            Pl[2].Y = -dYSvA;
            Pr[2] = Pl[2];
            Pr[2].Y = dYSvA;
            Pl[44] = Pl[2];
            Pl[44].X -= dX_BPZ;
            Pl[44].Z += dZ_BPZ;
            Pr[44] = Pl[44];
            Pr[44].Y = Pr[2].Y;
            Write3DFACE(strBoxes, Pl[1], Pl[45], Pl[44], Pl[2], 4);
            Write3DFACE(strBoxes, Pr[1], Pr[2], Pr[44], Pr[45], 2);

            float dYL2 = dY_SVAR + dX_SVAR * dSin1;
            float dZL3 = dZL1 + dX_SVAR * dCos1;

            Pl[3].X = dRB * dSLAng_Cos + dZL3 * dSLAng_Sin;
            Pl[3].Z = -dRB * dSLAng_Sin + dZL3 * dSLAng_Cos;
            Pl[3].Y = -dYL2;
            Pr[3] = Pl[3];
            Pr[3].Y = dYL2;
            Pl[43] = Pl[3];
            Pl[43].X -= dX_BPZ;
            Pl[43].Z += dZ_BPZ;
            Pr[43] = Pl[43];
            Pr[43].Y = Pr[3].Y;
            Write3DFACE(strBoxes, Pl[2], Pl[44], Pl[43], Pl[3], 5);
            Write3DFACE(strBoxes, Pr[2], Pr[3], Pr[43], Pr[44], 10);

            float dY_Half = dY_85 / 2f;

            Pl[4].X = dRB * dSLAng_Cos + dZL1 * dSLAng_Sin;
            Pl[4].Z = -dRB * dSLAng_Sin + dZL1 * dSLAng_Cos;
            Pl[4].Y = -dY_Half;
            Pr[4] = Pl[4];
            Pr[4].Y = dY_Half;
            Pl[42] = Pl[4];
            Pl[42].X -= dX_BPZ;
            Pl[42].Z += dZ_BPZ;
            Pr[42] = Pl[42];
            Pr[42].Y = Pr[4].Y;
            Write3DFACE(strBoxes, Pl[3], Pl[43], Pl[42], Pl[4], 1);
            Write3DFACE(strBoxes, Pr[3], Pr[4], Pr[42], Pr[43], 8);

            // Points 5 to 8 trace an arc of radius dX_TSVAR centred at local (dRB − r, dXL3). It
            // runs from point 5 at (dRB, dXL3) to point 8 at (dRB − r, dXL1), and point 8 is
            // produced by the first CalcFace1 call.
            float dXL1 = dXB - dX_50;
            float dXL3 = dXL1 + dX_TSVAR;

            Pl[5].X = dRB * dSLAng_Cos + dXL3 * dSLAng_Sin;
            Pl[5].Z = -dRB * dSLAng_Sin + dXL3 * dSLAng_Cos;
            Pl[5].Y = -dY_Half;
            Pr[5] = Pl[5];
            Pr[5].Y = dY_Half;

            float dXR1 = dRB - dX_TSVAR + dX_TSVAR * dCos;
            float dZR1 = dXL3 - dX_TSVAR * dSin;
            Pl[6].X = dXR1 * dSLAng_Cos + dZR1 * dSLAng_Sin;
            Pl[6].Z = -dXR1 * dSLAng_Sin + dZR1 * dSLAng_Cos;
            Pl[6].Y = -dY_Half;
            Pr[6] = Pl[6];
            Pr[6].Y = dY_Half;

            // Текущие внутренние точки граней (левая и правая стороны)
            Point3d PtL1 = new Point3d();
            // PtL1 is point 6 projected onto the line z = dZL1 at the same local x. From point 4
            // on, every outline point sits at |Y| = dY_Half, so the side walls are flat and each
            // one is filled by quads reaching from the outline down to that line.
            PtL1.X = dXR1 * dSLAng_Cos + dZL1 * dSLAng_Sin;
            PtL1.Z = -dXR1 * dSLAng_Sin + dZL1 * dSLAng_Cos;
            PtL1.Y = -dY_Half;
            // PtL2 gets its coordinates only further down, before it is first read.
            Point3d PtL2 = new Point3d();
            Point3d PtR1 = PtL1;
            PtR1.Y = dY_Half;
            Write3DFACE(strBoxes, Pl[5], Pl[4], PtL1, Pl[6], 4);
            Write3DFACE(strBoxes, Pr[4], Pr[5], Pr[6], PtR1, 4);

            Point3d PtR2;
            float dXR2 = dRB - dX_TSVAR + dX_TSVAR * dCos1;
            float dZR2 = dXL3 - dX_TSVAR * dSin1;
            Pl[7].X = dXR2 * dSLAng_Cos + dZR2 * dSLAng_Sin;
            Pl[7].Z = -dXR2 * dSLAng_Sin + dZR2 * dSLAng_Cos;
            Pl[7].Y = -dY_Half;
            Pr[7] = Pl[7];
            Pr[7].Y = dY_Half;
            PtL2.X = dXR2 * dSLAng_Cos + dZL1 * dSLAng_Sin;
            PtL2.Z = -dXR2 * dSLAng_Sin + dZL1 * dSLAng_Cos;
            PtL2.Y = -dY_Half;
            PtR2 = PtL2;
            PtR2.Y = dY_Half;
            Write3DFACE(strBoxes, Pl[6], PtL1, PtL2, Pl[7], 5);
            Write3DFACE(strBoxes, Pr[6], Pr[7], PtR2, PtR1, 10);

            // Левые фаски корпуса по A-12AF
            float dXR3 = dRB - dX_TSVAR;
            // Each CalcFace1 call writes point N and shifts the inner pair, so the two faces that
            // follow join point N−1, its projection, point N's projection and point N. The calls
            // must stay consecutive: a skipped or reordered call leaves PtL1 belonging to another
            // point and the quad twisted.
            CalcFace1(Pl, Pr, 8, dXR3, dY_Half, dXL1, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[7], PtL1, PtL2, Pl[8], 5);
            Write3DFACE(strBoxes, Pr[7], Pr[8], PtR2, PtR1, 10);

            // Points 9 to 12 form an arc of radius dX_TSVAR1 centred at (dXD, dZD1). Points 12 to
            // 15 then bend the other way with the same radius around (dXD4, dZD1), where dXD4 =
            // dXD − 2·dX_TSVAR1.
            float dXD = dRB - dX_BR;
            float dZD = dXB - dX_Ruf;
            CalcFace1(Pl, Pr, 9, dXD, dY_Half, dZD, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[8], PtL1, PtL2, Pl[9], 5);
            Write3DFACE(strBoxes, Pr[8], Pr[9], PtR2, PtR1, 10);

            float dZD1 = dZD + dX_TSVAR1;
            float dXD1 = dXD - dX_TSVAR1 * dSin;
            float dZD2 = dZD1 - dX_TSVAR1 * dCos;
            CalcFace1(Pl, Pr, 10, dXD1, dY_Half, dZD2, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[9], PtL1, PtL2, Pl[10], 5);
            Write3DFACE(strBoxes, Pr[9], Pr[10], PtR2, PtR1, 10);

            float dXD2 = dXD - dX_TSVAR1 * dSin1;
            float dZD3 = dZD1 - dX_TSVAR1 * dCos1;
            CalcFace1(Pl, Pr, 11, dXD2, dY_Half, dZD3, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[10], PtL1, PtL2, Pl[11], 5);
            Write3DFACE(strBoxes, Pr[10], Pr[11], PtR2, PtR1, 10);

            float dXD3 = dXD - dX_TSVAR1;
            CalcFace1(Pl, Pr, 12, dXD3, dY_Half, dZD1, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[11], PtL1, PtL2, Pl[12], 5);
            Write3DFACE(strBoxes, Pr[11], Pr[12], PtR2, PtR1, 10);

            float dXD4 = dXD3 - dX_TSVAR1;
            float dXD5 = dXD4 + dX_TSVAR1 * dCos;
            float dZD4 = dZD1 + dX_TSVAR1 * dSin;
            CalcFace1(Pl, Pr, 13, dXD5, dY_Half, dZD4, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[12], PtL1, PtL2, Pl[13], 5);
            Write3DFACE(strBoxes, Pr[12], Pr[13], PtR2, PtR1, 10);

            float dXD6 = dXD4 + dX_TSVAR1 * dCos1;
            float dZD5 = dZD1 + dX_TSVAR1 * dSin1;
            CalcFace1(Pl, Pr, 14, dXD6, dY_Half, dZD5, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[13], PtL1, PtL2, Pl[14], 5);
            Write3DFACE(strBoxes, Pr[13], Pr[14], PtR2, PtR1, 10);

            float dZD6 = dZD1 + dX_TSVAR1;
            CalcFace1(Pl, Pr, 15, dXD4, dY_Half, dZD6, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[14], PtL1, PtL2, Pl[15], 5);
            Write3DFACE(strBoxes, Pr[14], Pr[15], PtR2, PtR1, 10);

            // Point 16 is a straight step of dX_UR in x and dX_25 in z. Points 17 to 19 then round
            // the corner with radius dX_ZSVAR1 about (dXD7, dZD8).
            float dXD7 = dXD4 - dX_UR;
            float dZD7 = dZD6 - dX_25;
            CalcFace1(Pl, Pr, 16, dXD7, dY_Half, dZD7, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[15], PtL1, PtL2, Pl[16], 5);
            Write3DFACE(strBoxes, Pr[15], Pr[16], PtR2, PtR1, 10);

            float dZD8 = dZD7 + dX_ZSVAR1;
            float dXD8 = dXD7 - dX_ZSVAR1 * dSin;
            float dZD9 = dZD8 - dX_ZSVAR1 * dCos;
            CalcFace1(Pl, Pr, 17, dXD8, dY_Half, dZD9, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[16], PtL1, PtL2, Pl[17], 5);
            Write3DFACE(strBoxes, Pr[16], Pr[17], PtR2, PtR1, 10);

            float dXD9 = dXD7 - dX_ZSVAR1 * dSin1;
            float dZD10 = dZD8 - dX_ZSVAR1 * dCos1;
            CalcFace1(Pl, Pr, 18, dXD9, dY_Half, dZD10, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[17], PtL1, PtL2, Pl[18], 5);
            Write3DFACE(strBoxes, Pr[17], Pr[18], PtR2, PtR1, 10);

            float dXD10 = dXD7 - dX_ZSVAR1;
            CalcFace1(Pl, Pr, 19, dXD10, dY_Half, dZD8, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[18], PtL1, PtL2, Pl[19], 5);
            Write3DFACE(strBoxes, Pr[18], Pr[19], PtR2, PtR1, 10);

            // In points 20 to 22 the x offsets use dX_TSVAR while the z offsets use dX_ZSVAR1, so
            // this corner follows those two separate lengths.
            float dXD11 = dXD10 - dX_TSVAR;
            float dXD12 = dXD11 + dX_TSVAR * dCos;
            float dZD11 = dZD8 + dX_ZSVAR1 * dSin;
            CalcFace1(Pl, Pr, 20, dXD12, dY_Half, dZD11, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[19], PtL1, PtL2, Pl[20], 5);
            Write3DFACE(strBoxes, Pr[19], Pr[20], PtR2, PtR1, 10);

            float dXD13 = dXD11 + dX_TSVAR * dCos1;
            float dZD12 = dZD8 + dX_ZSVAR1 * dSin1;
            CalcFace1(Pl, Pr, 21, dXD13, dY_Half, dZD12, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[20], PtL1, PtL2, Pl[21], 5);
            Write3DFACE(strBoxes, Pr[20], Pr[21], PtR2, PtR1, 10);

            float dZD13 = dZD8 + dX_ZSVAR1;
            CalcFace1(Pl, Pr, 22, dXD11, dY_Half, dZD13, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[21], PtL1, PtL2, Pl[22], 5);
            Write3DFACE(strBoxes, Pr[21], Pr[22], PtR2, PtR1, 10);

            // Point 23 is the long straight run of dX_BK along local x at unchanged z. Points 24
            // to 26 round the next corner with radius dX_TSVAR about (dXD14, dZD14).
            float dXD14 = dXD11 - dX_BK;
            CalcFace1(Pl, Pr, 23, dXD14, dY_Half, dZD13, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[22], PtL1, PtL2, Pl[23], 5);
            Write3DFACE(strBoxes, Pr[22], Pr[23], PtR2, PtR1, 10);

            float dXD15 = dXD14 - dX_TSVAR * dSin;
            float dZD14 = dZD13 - dX_TSVAR;
            float dZD15 = dZD14 + dX_TSVAR * dCos;
            CalcFace1(Pl, Pr, 24, dXD15, dY_Half, dZD15, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[23], PtL1, PtL2, Pl[24], 5);
            Write3DFACE(strBoxes, Pr[23], Pr[24], PtR2, PtR1, 10);

            float dXD16 = dXD14 - dX_TSVAR * dSin1;
            float dZD16 = dZD14 + dX_TSVAR * dCos1;
            CalcFace1(Pl, Pr, 25, dXD16, dY_Half, dZD16, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[24], PtL1, PtL2, Pl[25], 5);
            Write3DFACE(strBoxes, Pr[24], Pr[25], PtR2, PtR1, 10);

            float dXD17 = dXD14 - dX_TSVAR;
            CalcFace1(Pl, Pr, 26, dXD17, dY_Half, dZD14, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[25], PtL1, PtL2, Pl[26], 5);
            Write3DFACE(strBoxes, Pr[25], Pr[26], PtR2, PtR1, 10);

            // Point 27 steps by dX_BZ and dX_85R. Points 28 to 30 curve with radius dX_TSVAR1
            // about (dXD19, dZD17), ending at z = dZD17 − r.
            float dXD18 = dXD17 - dX_BZ;
            float dZD17 = dZD14 - dX_85R;
            CalcFace1(Pl, Pr, 27, dXD18, dY_Half, dZD17, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[26], PtL1, PtL2, Pl[27], 5);
            Write3DFACE(strBoxes, Pr[26], Pr[27], PtR2, PtR1, 10);

            float dXD19 = dXD18 - dX_TSVAR1;
            float dXD20 = dXD19 + dX_TSVAR1 * dCos;
            float dZD18 = dZD17 - dX_TSVAR1 * dSin;
            CalcFace1(Pl, Pr, 28, dXD20, dY_Half, dZD18, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[27], PtL1, PtL2, Pl[28], 5);
            Write3DFACE(strBoxes, Pr[27], Pr[28], PtR2, PtR1, 10);

            float dXD21 = dXD19 + dX_TSVAR1 * dCos1;
            float dZD19 = dZD17 - dX_TSVAR1 * dSin1;
            CalcFace1(Pl, Pr, 29, dXD21, dY_Half, dZD19, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[28], PtL1, PtL2, Pl[29], 5);
            Write3DFACE(strBoxes, Pr[28], Pr[29], PtR2, PtR1, 10);

            float dZD20 = dZD17 - dX_TSVAR1;
            CalcFace1(Pl, Pr, 30, dXD19, dY_Half, dZD20, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[29], PtL1, PtL2, Pl[30], 5);
            Write3DFACE(strBoxes, Pr[29], Pr[30], PtR2, PtR1, 10);

            // Point 31 steps by dX_PUF and dX_25R. Points 32 to 34 use radius dX_BKP1 about
            // (dXD22, dZD22), and points 35 to 37 use radius dX_TSVAR1 about (dXD26, dZD22).
            float dXD22 = dXD19 - dX_PUF;
            float dZD21 = dZD20 - dX_25R;
            CalcFace1(Pl, Pr, 31, dXD22, dY_Half, dZD21, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[30], PtL1, PtL2, Pl[31], 5);
            Write3DFACE(strBoxes, Pr[30], Pr[31], PtR2, PtR1, 10);

            float dXD23 = dXD22 - dX_BKP1 * dSin;
            float dZD22 = dZD21 - dX_BKP1;
            float dZD23 = dZD22 + dX_BKP1 * dCos;
            CalcFace1(Pl, Pr, 32, dXD23, dY_Half, dZD23, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[31], PtL1, PtL2, Pl[32], 5);
            Write3DFACE(strBoxes, Pr[31], Pr[32], PtR2, PtR1, 10);

            float dXD24 = dXD22 - dX_BKP1 * dSin1;
            float dZD24 = dZD22 + dX_BKP1 * dCos1;
            CalcFace1(Pl, Pr, 33, dXD24, dY_Half, dZD24, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[32], PtL1, PtL2, Pl[33], 5);
            Write3DFACE(strBoxes, Pr[32], Pr[33], PtR2, PtR1, 10);

            float dXD25 = dXD22 - dX_BKP1;
            CalcFace1(Pl, Pr, 34, dXD25, dY_Half, dZD22, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[33], PtL1, PtL2, Pl[34], 5);
            Write3DFACE(strBoxes, Pr[33], Pr[34], PtR2, PtR1, 10);

            float dXD26 = dXD25 - dX_TSVAR1;
            float dXD27 = dXD26 + dX_TSVAR1 * dCos;
            float dZD25 = dZD22 - dX_TSVAR1 * dSin;
            CalcFace1(Pl, Pr, 35, dXD27, dY_Half, dZD25, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[34], PtL1, PtL2, Pl[35], 5);
            Write3DFACE(strBoxes, Pr[34], Pr[35], PtR2, PtR1, 10);

            float dXD28 = dXD26 + dX_TSVAR1 * dCos1;
            float dZD26 = dZD22 - dX_TSVAR1 * dSin1;
            CalcFace1(Pl, Pr, 36, dXD28, dY_Half, dZD26, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[35], PtL1, PtL2, Pl[36], 5);
            Write3DFACE(strBoxes, Pr[35], Pr[36], PtR2, PtR1, 10);

            float dZD27 = dZD22 - dX_TSVAR1;
            CalcFace1(Pl, Pr, 37, dXD26, dY_Half, dZD27, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[36], PtL1, PtL2, Pl[37], 5);
            Write3DFACE(strBoxes, Pr[36], Pr[37], PtR2, PtR1, 10);

            // Points 38 to 41 are an arc of radius dX_BCB centred at (dXD30, dZD29). Point 41 ends
            // at local x = dRB − dX_BP, so its projection onto z = dZL1 coincides with point 42
            // and the last side-wall quad meets the back copies exactly.
            float dXD29 = dRB - dX_BP;
            float dXD30 = dXD29 + dX_BCB;
            float dZD28 = dZD27 - dX_ZY;
            CalcFace1(Pl, Pr, 38, dXD30, dY_Half, dZD28, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[37], PtL1, PtL2, Pl[38], 5);
            Write3DFACE(strBoxes, Pr[37], Pr[38], PtR2, PtR1, 10);

            float dXD31 = dXD30 - dX_BCB * dSin;
            float dZD29 = dZD28 + dX_BCB;
            float dZD30 = dZD29 - dX_BCB * dCos;
            CalcFace1(Pl, Pr, 39, dXD31, dY_Half, dZD30, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[38], PtL1, PtL2, Pl[39], 5);
            Write3DFACE(strBoxes, Pr[38], Pr[39], PtR2, PtR1, 10);

            float dXD32 = dXD30 - dX_BCB * dSin1;
            float dZD31 = dZD29 - dX_BCB * dCos1;
            CalcFace1(Pl, Pr, 40, dXD32, dY_Half, dZD31, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[39], PtL1, PtL2, Pl[40], 5);
            Write3DFACE(strBoxes, Pr[39], Pr[40], PtR2, PtR1, 10);

            CalcFace1(Pl, Pr, 41, dXD29, dY_Half, dZD29, dZL1, ref PtR1, ref PtR2, ref PtL1, ref PtL2, dSLAng_Cos, dSLAng_Sin);
            Write3DFACE(strBoxes, Pl[40], PtL1, PtL2, Pl[41], 5);
            Write3DFACE(strBoxes, Pr[40], Pr[41], PtR2, PtR1, 10);

            // Боковые грани между левой и правой сторонами профиля
            Write3DFACE(strBoxes, Pl[0], Pl[1], Pr[1], Pr[0], 2);
            // The strips for 0–1, for 1–2 through 44–45 in this loop, for 45–46 and for 46–0
            // together cover every edge of the closed outline once.
            for (int i = 1; i < 45; i++)
            {
                Write3DFACE(strBoxes, Pl[i], Pl[i + 1], Pr[i + 1], Pr[i], 10);
            }
            Write3DFACE(strBoxes, Pl[46], Pr[46], Pr[45], Pl[45], 4);
            Pl = null;
            Pr = null;
        }

        // Вывод в DXF другого варианта фронта корпуса A-12AF
        private void WriteSRX_AF(int nType)
        {
            // Sizes here are multiplied by dHeigth rather than divided as in WriteA12_AF. For
            // example, with nType other than 2 and dHeigth = 1, the panel height is 0.488 and the
            // width is 0.1224.
            float dHeigth = 1f; // Высота обычного модуля
            if (OptionsMdl.Units == DataUnits.IMPERIAL) dHeigth *= M2Ft; // Если британские единицы, то переводим метры в футы

            float dSLAng = ArrayMdl.Speakers[0].ActualPointingAngle; // Угол наклона фронтального простого подвеса
            float dSLAng_Cos = (float)Math.Cos(dSLAng); // Косинус угла наклона фронтального простого подвеса
            float dSLAng_Sin = (float)Math.Sin(dSLAng); // Синус угла наклона фронтального простого подвеса

            // Для ускорения пишем в DXF-файл четырехугольники объемным способом
            Point3d[] PBR = new Point3d[4]; // Правая сторона профиля
            Point3d[] PBL = new Point3d[4]; // Левая сторона профиля
            Point3d[] PUR = new Point3d[4]; // Правая сторона второго профиля
            Point3d[] PUL = new Point3d[4]; // Левая сторона второго профиля

            float dHeight = 0.488f * dHeigth; // Высота панели
            float dWidth = 0.1224f * dHeigth; // Ширина панели
            // dDelta is the local z of points 0 and 3 and is also added to dYH and dXH, so all
            // three depths are measured from the same offset.
            float dDelta = 0.005f * dHeigth;

            float dYH = 0.034f * dHeigth + dDelta;
            float dXH = 0.0441f * dHeigth + dDelta;

            float dBarShift = Data.getValueForDimension(BoxTypes.CABINET_A12AF_SRX, BoxDimension_.EXT_BAR_SHIFT);
            // ExtBarPos counts from 1. Position 1 gives dXS = 0.0057·dHeigth, and each further
            // position adds dBarShift·dHeigth, so position 3 gives (0.0057 + 2·dBarShift)·dHeigth.
            float dXS = (0.0057f + (ConfigMdl.ExtBarPos - 1) * dBarShift) * dHeigth;

            // Only nType equal to 2 switches to the larger sizes; any other value keeps the values
            // set above.
            if (nType == 2)
            {
                dHeight = 0.682f * dHeigth; // Высота панели
                dWidth = 0.164f * dHeigth; // Ширина панели
                dYH = 0.040f * dHeigth + dDelta;
                dXH = 0.069f * dHeigth + dDelta;

                dXS = (0.0003f + (ConfigMdl.ExtBarPos - 1) * dBarShift) * dHeigth;
            }

            // Points 0 and 1 lie at |Y| = dh and points 2 and 3 at |Y| = dw. This makes each side
            // a trapezoid whose inner edge reaches the greater depth dXH.
            float dh = dHeight / 2f, dw = dWidth / 2f;

            // The rotation matches WriteA12_AF, with local x = dXS and local z taken from dDelta,
            // dYH and dXH.
            PBL[0].X = dXS * dSLAng_Cos + dDelta * dSLAng_Sin;
            PBL[0].Z = -dXS * dSLAng_Sin + dDelta * dSLAng_Cos;
            PBL[0].Y = -dh;
            PBR[0] = PBL[0];
            PBR[0].Y = dh;

            PBL[1].X = dXS * dSLAng_Cos + dYH * dSLAng_Sin;
            PBL[1].Z = -dXS * dSLAng_Sin + dYH * dSLAng_Cos;
            PBL[1].Y = -dh;
            PBR[1] = PBL[1];
            PBR[1].Y = dh;

            PBL[2].X = dXS * dSLAng_Cos + dXH * dSLAng_Sin;
            PBL[2].Z = -dXS * dSLAng_Sin + dXH * dSLAng_Cos;
            PBL[2].Y = -dw;
            PBR[2] = PBL[2];
            PBR[2].Y = dw;

            PBL[3] = PBL[0];
            PBL[3].Y = -dw;
            PBR[3] = PBL[3];
            PBR[3].Y = dw;

            // Внешняя сторона металлоконструкции
            Write3DFACE(strBoxes, PBL[0], PBL[1], PBL[2], PBL[3], 4);
            // Внутренняя сторона металлоконструкции
            Write3DFACE(strBoxes, PBR[0], PBR[3], PBR[2], PBR[1], 2);
            // Нижняя часть металлоконструкции
            Write3DFACE(strBoxes, PBL[3], PBL[2], PBR[2], PBR[3], 5);

            // The three faces above all lie in the plane local x = dXS. The second plate is the
            // same shape shifted 0.062·dHeigth toward smaller x.
            dXS -= 0.062f * dHeigth;

            // The Y values are copied from the first plate, so the two plates differ only along
            // local x.
            PUL[0].X = dXS * dSLAng_Cos + dDelta * dSLAng_Sin;
            PUL[0].Z = -dXS * dSLAng_Sin + dDelta * dSLAng_Cos;
            PUL[0].Y = PBL[0].Y;
            PUR[0] = PUL[0];
            PUR[0].Y = PBR[0].Y;

            PUL[1].X = dXS * dSLAng_Cos + dYH * dSLAng_Sin;
            PUL[1].Z = -dXS * dSLAng_Sin + dYH * dSLAng_Cos;
            PUL[1].Y = PBL[1].Y;
            PUR[1] = PUL[1];
            PUR[1].Y = PBR[1].Y;

            PUL[2].X = dXS * dSLAng_Cos + dXH * dSLAng_Sin;
            PUL[2].Z = -dXS * dSLAng_Sin + dXH * dSLAng_Cos;
            PUL[2].Y = PBL[2].Y;
            PUR[2] = PUL[2];
            PUR[2].Y = PBR[2].Y;

            PUL[3] = PUL[0];
            PUL[3].Y = PBL[3].Y;
            PUR[3] = PUL[3];
            PUR[3].Y = PBR[3].Y;

            // These faces are wound in the opposite order to the first plate's, matching its
            // opposite side.
            Write3DFACE(strBoxes, PUL[0], PUL[3], PUL[2], PUL[1], 2);
            Write3DFACE(strBoxes, PUR[0], PUR[1], PUR[2], PUR[3], 4);
            Write3DFACE(strBoxes, PUL[3], PUR[3], PUR[2], PUL[2], 10);

            // These faces join the two plates along the |Y| = dh edges from point 0 to 1 and along
            // the z = dDelta edge across the full width.
            Write3DFACE(strBoxes, PBL[0], PUL[0], PUL[1], PBL[1], 0);
            Write3DFACE(strBoxes, PBR[0], PBR[1], PUR[1], PUR[0], 0);
            Write3DFACE(strBoxes, PBL[0], PBR[0], PUR[0], PUL[0], 0);

            // The frame corners are used exactly as stored: TopFrameX goes into X and TopFrameY
            // into Z, with no rotation and no scaling by dHeigth. Only the thickness offsets y1
            // and y are scaled.
            float z = ConfigMdl.TopFrameY1;
            float y1 = 0.007f * dHeigth;
            float y = 0.004f * dHeigth;

            // PBL and PBR can be overwritten here because every plate face built from them has
            // already been written.
            PBL[0].X = ConfigMdl.TopFrameX1;
            PBL[0].Z = z;
            PBL[0].Y = -y1;
            PBR[0] = PBL[0];
            PBR[0].Y = y1;

            z = ConfigMdl.TopFrameY2;
            PBL[1].X = ConfigMdl.TopFrameX2;
            PBL[1].Z = z;
            PBL[1].Y = -y1;
            PBR[1] = PBL[1];
            PBR[1].Y = y1;

            z = ConfigMdl.TopFrameY3;
            PBL[2].X = ConfigMdl.TopFrameX3;
            PBL[2].Z = z;
            PBL[2].Y = -y1;
            PBR[2] = PBL[2];
            PBR[2].Y = y1;

            z = ConfigMdl.TopFrameY4;
            PBL[3].X = ConfigMdl.TopFrameX4;
            PBL[3].Z = z;
            PBL[3].Y = -y1;
            PBR[3] = PBL[3];
            PBR[3].Y = y1;

            // These are the outer faces at Y = ±y1.
            Write3DFACE(strBoxes, PBL[0], PBL[1], PBL[2], PBL[3], 0);
            Write3DFACE(strBoxes, PBR[0], PBR[3], PBR[2], PBR[1], 0);

            // The inner faces sit at Y = ±y, so each slab is y1 − y = 0.003·dHeigth thick and the
            // gap between the slabs is 2y = 0.008·dHeigth.
            PUL[0] = PBL[0];
            PUL[0].Y = -y;
            PUR[0] = PBR[0];
            PUR[0].Y = y;

            PUL[1] = PBL[1];
            PUL[1].Y = -y;
            PUR[1] = PBR[1];
            PUR[1].Y = y;

            PUL[2] = PBL[2];
            PUL[2].Y = -y;
            PUR[2] = PBR[2];
            PUR[2].Y = y;

            PUL[3] = PBL[3];
            PUL[3].Y = -y;
            PUR[3] = PBR[3];
            PUR[3].Y = y;

            Write3DFACE(strBoxes, PUL[0], PUL[1], PUL[2], PUL[3], 0);
            Write3DFACE(strBoxes, PUR[0], PUR[3], PUR[2], PUR[1], 0);

            // Four edge strips close the left slab around the corner ring 0–1–2–3–0.
            Write3DFACE(strBoxes, PBL[0], PBL[1], PUL[1], PUL[0], 0);
            Write3DFACE(strBoxes, PBL[1], PBL[2], PUL[2], PUL[1], 0);
            Write3DFACE(strBoxes, PBL[2], PBL[3], PUL[3], PUL[2], 0);
            Write3DFACE(strBoxes, PBL[3], PBL[0], PUL[0], PUL[3], 0);

            // The right slab's edges follow the same ring with the vertex order mirrored.
            Write3DFACE(strBoxes, PUR[0], PUR[1], PBR[1], PBR[0], 0);
            Write3DFACE(strBoxes, PUR[1], PUR[2], PBR[2], PBR[1], 0);
            Write3DFACE(strBoxes, PUR[2], PUR[3], PBR[3], PBR[2], 0);
            Write3DFACE(strBoxes, PUR[3], PUR[0], PBR[0], PBR[3], 0);
        }

        // Расчет очередной точки профиля фаски корпуса A-12AF
        private void CalcFace1(Point3d[] Pl, Point3d[] Pr, int N, float X, float Y, float Z, float Z0, ref Point3d Ptr1, ref Point3d Ptr2, ref Point3d Ptl1, ref Point3d Ptl2, float Cs, float Sn)
        {
            // Rotates local (X, Z) into point N at −Y in Pl and +Y in Pr, changing both caller
            // arrays in place; N must be inside the array bounds. It then advances the inner pair
            // through the ref arguments: the old second points become the first, and the new
            // second point is the same local X placed at depth Z0. For example, after call N = 9,
            // Ptl1 holds point 8's projection and Ptl2 holds point 9's.
            Pl[N].X = X * Cs + Z * Sn;
            Pl[N].Z = -X * Sn + Z * Cs;
            Pl[N].Y = -Y;
            Pr[N] = Pl[N];
            Pr[N].Y = Y;
            // The old second points are moved into the first slots before Ptl2 is recomputed;
            // doing it in the other order would leave both slots holding the new projection.
            Ptr1 = Ptr2;
            Ptl1 = Ptl2;
            Ptl2.X = X * Cs + Z0 * Sn;
            Ptl2.Z = -X * Sn + Z0 * Cs;
            Ptr2 = Ptl2;
            Ptr2.Y = Y;
        }
    }
}
