using System;
using System.Collections.Generic;

namespace ScopeGUI
{
    /// <summary>
    /// Computes a power spectrum by Welch-style averaging of half-overlapping, zero-padded FFT
    /// segments.
    /// </summary>
    class FFT
    {
        private FftSettings fftSetting;

        private int iInSize;
        private int iOutSize;

        private bool m_logarithm;

        public FFT(FftSettings fftSettings)
        {
            fftSetting = fftSettings;
        }

        public FftSettings FftSetting
        {
            get { return fftSetting; }
            set { fftSetting = value; }
        }
        /// <summary>
        /// nData, maxX and maxY are value parameters, so what is assigned to them is never seen by
        /// the caller.
        /// </summary>
        public bool CalcFFT(int nData, double maxX, double maxY, double dSampleRateInSecond, 
            Dictionary<double, double> history_data_list,
            out Dictionary<double, double> out_data)
        {
            out_data = new Dictionary<double, double>();
            // NumberOfPoints must be 128, 256, 512 or 1024. Otherwise psd returns an error, its
            // result is ignored, and every bin stays 0, so false is returned.
            iOutSize = fftSetting.NumberOfPoints;
            m_logarithm = fftSetting.FftDisplayMode == FftDisplayMode.Logarithmic;
            iInSize = history_data_list.Count;
            var dInput = new double[iInSize];
            var dftData = new double[iOutSize / 2];
            var frq = new double[iOutSize / 2];
            int i = 0;
            foreach (var pair in history_data_list)
            {
                dInput[i] = pair.Value;
                i++;
            }
            int start = fftSetting.StartingPoint;
            // A negative start is reset to 0, as is one past the end. Only starts inside the data
            // pass through.
            if (start >= iInSize || start < 0)
            {
                start = 0;
            }
            // psd reads the iInSize - start values that follow the starting point. The rectangular
            // window is always used.
            var dData = new double[iInSize - start];
            Array.Copy(dInput, start, dData, 0, iInSize - start);
            int errorCode = psd(dData, dSampleRateInSecond, iInSize - start, WindowType.WINDOW_CARBOX, iOutSize, dftData, frq, m_logarithm);
            nData = iOutSize / 2;
            maxX = 0;
            maxY = m_logarithm ? double.NegativeInfinity : 0;
            out_data.Clear();
            var results = new Dictionary<double, double>();
            for (var ii = 0; ii < nData; ii++)
            {
                if (frq[ii] > maxX)
                {
                    maxX = frq[ii];
                }
                if (dftData[ii] > maxY)
                {
                    maxY = dftData[ii];
                }
                // Bin frequencies i/N/Ts are distinct unless Ts is infinite, so the overwrite
                // branch only covers duplicates such as all-zero bins.
                if (!results.ContainsKey(frq[ii]))
                {
                    results.Add(frq[ii], dftData[ii]);
                }
                else
                {
                    results[frq[ii]] = dftData[ii];
                }
            }
            out_data = results;
            // An all-zero power (negative infinity in dB) counts as failure and empties the
            // result; dB values of small powers lie below zero and are kept.
            if (maxX == 0 || maxY == (m_logarithm ? double.NegativeInfinity : 0))
            {
                out_data.Clear();
                // The out dictionary has already been replaced by the cleared results.
                return false;
            }
            return true;
        }   // CalcFFT

        const double M_PI_DFT = 3.14159265358979;
        const int PSD_FFTSIZE_ERROR = 1;
        const int PSD_OK = 0;
        const int PSD_WINTYPE_ERROR = 2;

        int psd(
        double[] pdft_data,
        double dft_Ts,
        int n_DataSize,
        WindowType n_TypeWin,
        int n_FFTSize,
        double[] pdft_FFTData,
        double[] pdft_frq,
        bool iVisual)
        {

            int LDn;
            int i, k, num_fft, rem;
            double a1, b1, tSxx, tSyy, tSxy, tmp1, mm, det;
            double xmean, ymean;
            tSxx = 0;
            tSxy = 0;
            tSyy = 0;
            for (i = 0; i < n_DataSize; i++)
            {
                tSxx += (double)i * (double)i;
                tSxy += i * pdft_data[i];
                tSyy += pdft_data[i];
            }
            // With x = i/n, tSxx becomes the sum of x*x and tSxy the sum of x*y.
            tSxx = tSxx / n_DataSize / n_DataSize;
            tSxy /= n_DataSize;
            tmp1 = (n_DataSize - 1) / 2.0;
            mm = n_DataSize;
            det = tSxx * mm - tmp1 * tmp1;
            a1 = mm / det;
            xmean = -tmp1 / det;
            ymean = tSxx / det;
            // These lines solve a 2x2 system for a line fit, and the line is then subtracted to
            // detrend the input in place. The caller's array is changed.
            double slope = a1 * tSxy + xmean * tSyy;
            ymean = xmean * tSxy + ymean * tSyy;
            xmean = slope;
            for (i = 0; i < n_DataSize; i++)
            {
                // The line is fitted against i/n, so the slope is divided by n_DataSize here.
                pdft_data[i] = pdft_data[i] - xmean * (double)i / n_DataSize - ymean;
            }
            // LDn is log2 of the FFT size. For example, 1024 gives 10.
            switch (n_FFTSize)
            {
                case 128:
                    LDn = 7;
                    break;
                case 256:
                    LDn = 8;
                    break;
                case 512:
                    LDn = 9;
                    break;
                case 1024:
                    LDn = 10;
                    break;
                default:
                    return PSD_FFTSIZE_ERROR;
            }
            var db_Win = new double[n_FFTSize];
            var db_FFT_Re = new double[n_FFTSize];
            var db_FFT_Im = new double[n_FFTSize];
            // This is the sum of squared window values, used to normalise the power. For the
            // rectangular window it equals N.
            double Win_Coef = 0;
            switch (n_TypeWin)
            {
                case WindowType.WINDOW_CARBOX:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        db_Win[i] = 1.0;
                        Win_Coef += db_Win[i] * db_Win[i];
                    }
                    break;
                case WindowType.WINDOW_HAMMING:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        db_Win[i] = 0.54 - 0.46 * Math.Cos(2 * M_PI_DFT * i / (n_FFTSize - 1));
                        Win_Coef += db_Win[i] * db_Win[i];
                    }
                    break;
                case WindowType.WINDOW_HANNING:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        db_Win[i] = 0.5 - 0.5 * Math.Cos(2 * M_PI_DFT * (i + 1) / (n_FFTSize + 1));
                        Win_Coef += db_Win[i] * db_Win[i];
                    }
                    break;
                case WindowType.WINDOW_BLACKMAN:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        db_Win[i] = 0.42 - 0.5 * Math.Cos(2 * M_PI_DFT * i / (n_FFTSize - 1)) + 0.08 * Math.Cos(4 * M_PI_DFT * i / (n_FFTSize - 1));
                        Win_Coef += db_Win[i] * db_Win[i];
                    }
                    break;
                default:
                    return PSD_WINTYPE_ERROR;
            }

            for (i = 0; i < n_FFTSize / 2; i++)
            {
                pdft_FFTData[i] = 0;
            }
            // Segments advance by N/2 samples, so neighbouring segments overlap by 50 percent.
            num_fft = 0;
            rem = n_DataSize;
            // This is a do-while, so at least one segment is taken even if the data is shorter
            // than N. If the data size is 0 or below, the index maths can read out of range.
            do
            {
                // rem is the number of samples left after this segment's hop. When it goes below
                // N/2, the segment is short and only rem+N/2 samples are copied; the tail is
                // zeroed below.
                rem = rem - n_FFTSize + n_FFTSize / 2;
                if (rem - n_FFTSize / 2 < 0)
                {
                    for (i = 0; i < rem + n_FFTSize - n_FFTSize / 2; i++)
                    {
                        db_FFT_Re[i] = db_Win[i] * pdft_data[(n_FFTSize - n_FFTSize / 2) * num_fft + i];
                        db_FFT_Im[i] = 0.0;
                    }
                }
                else
                {
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        db_FFT_Re[i] = db_Win[i] * pdft_data[(n_FFTSize - n_FFTSize / 2) * num_fft + i];
                        db_FFT_Im[i] = 0.0;
                    }
                }
                // The zero padding runs only when rem < N/2. For full segments the start index is
                // at least N and the loop does nothing.
                for (i = rem + n_FFTSize - n_FFTSize / 2; i < n_FFTSize; i++)
                {
                    db_FFT_Re[i] = 0.0;
                    db_FFT_Im[i] = 0.0;
                }
                num_fft++;

                fft(db_FFT_Re, db_FFT_Im, LDn, 1);
                for (i = 0; i < n_FFTSize / 2; i++)
                {
                    pdft_FFTData[i] += db_FFT_Re[i] * db_FFT_Re[i] + db_FFT_Im[i] * db_FFT_Im[i];
                }
            }
            while (rem - n_FFTSize / 2 > 0);
            for (i = 0; i < n_FFTSize / 2; i++)
            {
                if (iVisual == false)
                {
                    pdft_FFTData[i] /= num_fft * Win_Coef;
                }
                else
                {
                    // In dB mode the power is divided by num_fft*Win_Coef before the logarithm
                    // is taken. A zero bin gives negative infinity.
                    pdft_FFTData[i] = 10 * Math.Log10(pdft_FFTData[i] / (num_fft * Win_Coef));
                }
            }

            for (i = 0; i < n_FFTSize / 2; i++)
            {
                // The bin frequency is i/(N*Ts). For example, N=128 and Ts=0.001 s gives about
                // 7.81 Hz per bin.
                pdft_frq[i] = (double)i / n_FFTSize / dft_Ts;
            }
            return PSD_OK;
        }

        // -------------------------------
        //void fft: Oynamicky disckretni Fuirierova transformace
        // (rychla Fourieruva transformace 2^N bodu real & imm)
        // dle standartni literatury: wiki, Press, a dal.
        // Parametry funkce:
        // double *fr - realna cast vstupu i vystupu o delce  pro N cisel
        // double *fi - imaginarni cast ...
        // int LDn - rad FFT LDn=rozdiel exponentu 2^(LDn+1) N=2^LDn pro in == out
        //           pro in == output je to nula, pro vse stejne
        // int iS   - priznak reverzni nebo primou FFT
        //            hodnoty: 1 nebo -1
        // -------------------------------
        private void fft(double[] fr, double[] fi, int ldn, int iS)
        {
            int i, j, l, le, le2, lm1, y;
            double sr, si, tr, ti, ur, ui, wr, wi;
            // n must match the array length, which is 2^ldn.
            int n = 1 << ldn;
            // iS chooses the sign of the twiddle angle, 1 or -1. No 1/n scaling is applied in
            // either direction.
            double arg = iS * M_PI_DFT;
            //Komplexni zaokrouhleni
            Scramble(fr, fi, n);
            //--------------------------------------------------
            for (l = 1; l <= ldn; l++)
            {
                le = 1 << l;
                le2 = le >> 1;
                ur = arg / le2;
                for (j = 0; j < le2; j++)
                {
                    double prod = ur * j;
                    sr = Math.Cos(prod);
                    si = Math.Sin(prod);
                    for (i = 0; i < n; i += le)
                    {
                        y = i + j;
                        lm1 = y + le2;
                        tr = fr[lm1] * sr - fi[lm1] * si;
                        ti = fr[lm1] * si + fi[lm1] * sr;
                        ui = fr[y];
                        fr[y] = fr[y] + tr;
                        fr[lm1] = ui - tr;
                        wr = fi[y];
                        fi[y] = fi[y] + ti;
                        fi[lm1] = wr - ti;
                    } // for i
                } // for j
            } // for l	
        } //FFT

        //void Scramble: komplexni zaokrouhleni pro jednorozmerny realny prostor
        //Parametry funkce:
        //double *er - vstupni a vystupni ralny vektor o n reálných hodnotach
        //double *ei - vstupni a vystupni imaginarni vektor ----""----------
        //long   n   - delka jednorozmerneho vektoru
        //***************************************
        private void Scramble(double[] fr, double[] fi, long n)
        {
            long i = 1, j = 0;
            long n2;
            while (i < n - 1)
            {
                n2 = n >> 1;
                while (((j ^= n2) & n2) == 0) n2 >>= 1;
                // Swapping only when j > i exchanges each pair once.
                if (j > i)
                {
                    Swap(ref fr[i], ref fr[j]);
                    Swap(ref fi[i], ref fi[j]);
                } //if
                i++;
            } // while
        } //Scramble

        //void Swap: pomocna funkce pro vymenu ukazatelu na double
        void Swap(ref double p, ref double p_2)
        {
            double p_temp;
            p_temp = p;
            p = p_2;
            p_2 = p_temp;
        }

    } // class
}
