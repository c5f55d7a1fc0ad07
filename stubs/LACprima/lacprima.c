/*
 * Stand-in for LACprima.dll, the native acoustic engine that ELRITRA.LAC loads with
 * LoadLibrary/GetProcAddress (LAC.DllLoad.cs DllLoad) and calls through the delegates of LAC.BoxChangeRules.cs.
 * Built with gcc into a shared object named LACprima.dll (stubs/native.targets).
 *
 * A point-source prediction in the vertical section of the array. Each component (box) is a
 * rectangular piston with its own sensitivity, aperture, delay, EQ and DSP filter; its pressure
 * at a seat is summed as complex pressure over the selected components, so the results are
 * levels in dB SPL, phase in radians and the first arrival time in ms.
 *
 * Frame: metres, relative to the top of the array; X[0] lateral, X[1] = -(horizontal distance
 * forward), X[2] = height (up positive), as MappingVM's seat positions (pRec). Box aim angles are
 * in degrees, positive pointing down. Planes (for the _Shadow forms) are segments in (X[1], X[2]).
 *
 * SetSpData's int block: [0] = number of components n (<= MAXBOX); then 5 ints per box i at
 * 1 + 5*i: on-axis SPL at 1 m in 0.01 dB, aperture height in mm, aperture width in mm, delay in
 * microseconds, flags (bit 0: subwoofer). iComp of the GetCompFR forms selects components:
 * bit 0 the main boxes, bit 1 the subwoofers. nFrSub..nFrTop, when nFrTop > nFrSub, is a band
 * range whose levels are averaged by energy; otherwise the single band nFr is used. A negative
 * nFr takes the band and range of the last SetFreqs. Exports return 1, or 0 on bad arguments.
 */
#include <math.h>
#include <string.h>

#define MAXBOX 144
#define NFR 29
#define PERBOX 5
#define MAXPL 64
#define MAXSEAT 8

typedef struct { float SA, Incl, Aim, Xt, Yt, Xb, Yb, Xc, Yc, XtAp, YtAp, XbAp, YbAp; } Box;

static const double Freq[NFR] = { 20, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500,
	630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000 };

static int nBox;
static double sens[MAXBOX], apH[MAXBOX], apW[MAXBOX], delay[MAXBOX];
static int isSub[MAXBOX];
static double pos[MAXBOX][3], aim[MAXBOX];
static double eqG[MAXBOX][NFR], eqP[MAXBOX][NFR];
static double temp = 20, humid = 50, c0, alpha[NFR]; /* alpha: air absorption in dB/m */
static double hpMain, lpSub;                          /* DSP corners in Hz, 0 = none */
static float seat[3], seat4[4][3];
static int nPl;
static float pl[MAXPL][4];
static int curFr, curFrSub, curFrTop;

/* Speed of sound and the air absorption of each band (ISO 9613-1, at 101.325 kPa). */
static void air(void)
{
	double T = temp + 273.15, T0 = 293.15, T01 = 273.16;
	double psat = pow(10, -6.8346 * pow(T01 / T, 1.261) + 4.6151);
	double h = humid * psat;
	double frO = 24 + 4.04e4 * h * (0.02 + h) / (0.391 + h);
	double frN = pow(T / T0, -0.5) * (9 + 280 * h * exp(-4.170 * (pow(T / T0, -1.0 / 3) - 1)));
	c0 = 331.3 * sqrt(T / 273.15);
	for (int k = 0; k < NFR; k++) {
		double f2 = Freq[k] * Freq[k];
		alpha[k] = 8.686 * f2 * (1.84e-11 * sqrt(T / T0) + pow(T / T0, -2.5) *
			(0.01275 * exp(-2239.1 / T) / (frO + f2 / frO) + 0.1068 * exp(-3352.0 / T) / (frN + f2 / frN)));
	}
}

static double sinc(double x) { return fabs(x) < 1e-9 ? 1 : sin(x) / x; }

/* Second-order Butterworth response at f for corner fc: high-pass if hp, else low-pass. */
static void butter(double f, double fc, int hp, double *re, double *im)
{
	double w = f / fc, dr = 1 - w * w, di = sqrt(2.0) * w, d = dr * dr + di * di;
	double nr = hp ? -w * w : 1;
	*re = nr * dr / d;
	*im = -nr * di / d;
}

/* Does the path from box b to seat s cross a venue plane? */
static int shadowed(int b, const float *s)
{
	double ax = pos[b][1], ay = pos[b][2], bx = s[1] - ax, by = s[2] - ay;
	for (int i = 0; i < nPl; i++) {
		double cx = pl[i][0], cy = pl[i][1], dx = pl[i][2] - cx, dy = pl[i][3] - cy;
		double den = bx * dy - by * dx;
		if (fabs(den) < 1e-12) continue;
		double t = ((cx - ax) * dy - (cy - ay) * dx) / den;
		double u = ((cx - ax) * by - (cy - ay) * bx) / den;
		if (t > 1e-4 && t < 1 - 1e-4 && u >= 0 && u <= 1) return 1;
	}
	return 0;
}

/* Complex pressure (re 20 uPa) of the selected components at seat s in band k; *arr gets the
 * first arrival in ms, or 0 when nothing reaches the seat. */
static void press(int iComp, int k, const float *s, int shadow, double *re, double *im, double *arr)
{
	double kw = 2 * M_PI * Freq[k] / c0, first = -1;
	*re = *im = 0;
	for (int b = 0; b < nBox; b++) {
		if (!(iComp & (isSub[b] ? 2 : 1))) continue;
		if (shadow && shadowed(b, s)) continue;
		double d[3], r = 0;
		for (int j = 0; j < 3; j++) { d[j] = s[j] - pos[b][j]; r += d[j] * d[j]; }
		r = sqrt(r);
		if (r < 0.1) r = 0.1;
		double a = aim[b] * M_PI / 180, ca = cos(a), sa = sin(a);
		double ax = (-d[1] * ca - d[2] * sa) / r;   /* along the aim */
		double up = (-d[1] * sa + d[2] * ca) / r;   /* vertical off-axis sine */
		double lat = d[0] / r;                       /* horizontal off-axis sine */
		double D = sinc(kw * apH[b] / 2 * up) * sinc(kw * apW[b] / 2 * lat) * (1 + ax) / 2;
		double amp = pow(10, (sens[b] + eqG[b][k] - alpha[k] * r) / 20) * D / r;
		double ph = eqP[b][k] - kw * r - 2 * M_PI * Freq[k] * delay[b];
		double fr = 1, fi = 0, t;
		if (isSub[b] && lpSub > 0) butter(Freq[k], lpSub, 0, &fr, &fi);
		if (!isSub[b] && hpMain > 0) butter(Freq[k], hpMain, 1, &fr, &fi);
		double pr = amp * cos(ph), pi = amp * sin(ph);
		*re += pr * fr - pi * fi;
		*im += pr * fi + pi * fr;
		t = (r / c0 + delay[b]) * 1000;
		if (first < 0 || t < first) first = t;
	}
	*arr = first < 0 ? 0 : first;
}

static double dB(double re, double im)
{
	double p = sqrt(re * re + im * im);
	return p > 1 ? 20 * log10(p) : 0;
}

/* Level, phase and arrival at seat s for band nFr, or the energy mean of bands nFrSub..nFrTop;
 * a negative nFr takes the bands last given to SetFreqs. */
static int one(int iComp, int nFr, int nFrSub, int nFrTop, const float *s, int shadow,
	float *lev, float *pha, float *arr)
{
	double re, im, a;
	if (nFr < 0) {
		nFr = curFr;
		nFrSub = curFrSub;
		nFrTop = curFrTop;
	}
	if (nFr >= NFR || nFrSub < 0 || nFrTop >= NFR) return 0;
	press(iComp, nFr, s, shadow, &re, &im, &a);
	*pha = (float)atan2(im, re);
	*arr = (float)a;
	if (nFrTop > nFrSub) {
		double e = 0;
		for (int k = nFrSub; k <= nFrTop; k++) {
			press(iComp, k, s, shadow, &re, &im, &a);
			e += re * re + im * im;
		}
		*lev = (float)dB(sqrt(e / (nFrTop - nFrSub + 1)), 0);
	}
	else
		*lev = (float)dB(re, im);
	return 1;
}

static int all(int iComp, float *Level, float *Phase, float *Arr, int shadow)
{
	double re, im, a;
	for (int k = 0; k < NFR; k++) {
		press(iComp, k, seat, shadow, &re, &im, &a);
		Level[k] = (float)dB(re, im);
		Phase[k] = (float)atan2(im, re);
	}
	*Arr = (float)a; /* the same in every band */
	return 1;
}

static int many(int n, int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase,
	float *Arr, const float *xs, int shadow)
{
	for (int j = 0; j < n; j++)
		if (!one(iComp, nFr, nFrSub, nFrTop, xs ? xs + 3 * j : seat4[j], shadow, Level + j, Phase + j, Arr + j))
			return 0;
	return 1;
}

void InitLACAppData(void)
{
	nBox = 0;
	nPl = 0;
	hpMain = lpSub = 0;
	temp = 20;
	humid = 50;
	curFr = curFrSub = curFrTop = 0;
	memset(seat, 0, sizeof seat);
	memset(seat4, 0, sizeof seat4);
	memset(eqG, 0, sizeof eqG);
	memset(eqP, 0, sizeof eqP);
	air();
}

int GetVersionDLL(void) { return 100; }

int GetDataValue(void) { return 1 + PERBOX * MAXBOX; }

int supports_AVX(void)
{
#if defined(__x86_64__) || defined(__i386__)
	return __builtin_cpu_supports("avx") ? 1 : 0;
#else
	return 0;
#endif
}

int SetSpData(const int *v)
{
	if (v[0] < 0 || v[0] > MAXBOX) return 0;
	nBox = v[0];
	for (int b = 0; b < nBox; b++) {
		const int *p = v + 1 + PERBOX * b;
		sens[b] = p[0] / 100.0;
		apH[b] = p[1] / 1000.0;
		apW[b] = p[2] / 1000.0;
		delay[b] = p[3] / 1e6;
		isSub[b] = p[4] & 1;
	}
	return 1;
}

int SetRoomParams(float *Humid, float *Temp)
{
	if (*Humid < 0) *Humid = 0;
	if (*Humid > 100) *Humid = 100;
	if (*Temp < -20) *Temp = -20;
	if (*Temp > 50) *Temp = 50;
	humid = *Humid;
	temp = *Temp;
	air();
	return 1;
}

int SetEQData(const float *Gain)
{
	for (int b = 0; b < MAXBOX; b++)
		for (int k = 0; k < NFR; k++) {
			eqG[b][k] = Gain[b * NFR + k];
			eqP[b][k] = 0;
		}
	return 1;
}

int SetEQDataPh(const float *Gain, const float *Phase)
{
	SetEQData(Gain);
	for (int b = 0; b < MAXBOX; b++)
		for (int k = 0; k < NFR; k++)
			eqP[b][k] = Phase[b * NFR + k];
	return 1;
}

int SetSpPosition(const float *X, const float *A)
{
	for (int b = 0; b < nBox; b++) {
		for (int j = 0; j < 3; j++) pos[b][j] = X[3 * b + j];
		aim[b] = A[b];
	}
	return 1;
}

int SetBoxesCoords(const Box *B)
{
	for (int b = 0; b < nBox; b++) {
		double h = hypot(B[b].XtAp - B[b].XbAp, B[b].YtAp - B[b].YbAp);
		if (h > 0) apH[b] = h;
	}
	return 1;
}

int SetSeatPosition(const float *X)
{
	memcpy(seat, X, sizeof seat);
	return 1;
}

int Set4SeatPosition(const float *x1, const float *x2, const float *x3, const float *x4)
{
	memcpy(seat4[0], x1, sizeof seat);
	memcpy(seat4[1], x2, sizeof seat);
	memcpy(seat4[2], x3, sizeof seat);
	memcpy(seat4[3], x4, sizeof seat);
	return 1;
}

int SetFreqs(int nFrNum, int nFrSub, int nFrTop)
{
	if (nFrNum < 0 || nFrNum >= NFR || nFrSub < 0 || nFrTop >= NFR) return 0;
	curFr = nFrNum;
	curFrSub = nFrSub;
	curFrTop = nFrTop;
	return 1;
}

int SetDSP(int nDSP0, int nDSP1)
{
	hpMain = nDSP0 > 0 ? nDSP0 : 0;
	lpSub = nDSP1 > 0 ? nDSP1 : 0;
	return 1;
}

int SetNumberOfPlanes(int NumPlanes)
{
	if (NumPlanes < 0 || NumPlanes > MAXPL) return 0;
	nPl = NumPlanes;
	return 1;
}

int SetPlane(int N, float P1L_X, float P1L_Y, float P2L_X, float P2L_Y)
{
	if (N < 0 || N >= MAXPL) return 0;
	pl[N][0] = P1L_X;
	pl[N][1] = P1L_Y;
	pl[N][2] = P2L_X;
	pl[N][3] = P2L_Y;
	return 1;
}

int GetCompFR(int iComp, float *Level, float *Phase, float *Arr) { return all(iComp, Level, Phase, Arr, 0); }
int GetCompFR_Shadow(int iComp, float *Level, float *Phase, float *Arr) { return all(iComp, Level, Phase, Arr, 1); }

int GetCompFR1(int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase, float *Arr)
{ return one(iComp, nFr, nFrSub, nFrTop, seat, 0, Level, Phase, Arr); }
int GetCompFR1_Shadow(int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase, float *Arr)
{ return one(iComp, nFr, nFrSub, nFrTop, seat, 1, Level, Phase, Arr); }

int GetCompFR4(int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase, float *Arr, const float *xs)
{ return many(4, iComp, nFr, nFrSub, nFrTop, Level, Phase, Arr, xs, 0); }
int GetCompFR4_Shadow(int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase, float *Arr, const float *xs)
{ return many(4, iComp, nFr, nFrSub, nFrTop, Level, Phase, Arr, xs, 1); }

int GetCompFR8(int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase, float *Arr, const float *xs)
{ return xs ? many(8, iComp, nFr, nFrSub, nFrTop, Level, Phase, Arr, xs, 0) : 0; }
int GetCompFR8_Shadow(int iComp, int nFr, int nFrSub, int nFrTop, float *Level, float *Phase, float *Arr, const float *xs)
{ return xs ? many(8, iComp, nFr, nFrSub, nFrTop, Level, Phase, Arr, xs, 1) : 0; }
