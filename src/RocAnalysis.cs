/*
 * Measures how well a score separates a negative sample from a positive one. getAuc2 sweeps every
 * pooled score as a threshold and integrates the resulting ROC points with trapezoids. getAuc3
 * does the same but ignores scores in a band around each threshold, and getAuc picks between the
 * two. getAucRandomBootstrap repeats the AUC on 1000 random subsamples to show its spread. The two
 * separation measures scale the gap between group centres by the spread of the pooled data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Geometry;

namespace MathUtil
{
	public class RocAnalysis
    {
        #region AUC等


        /// <summary>
        /// A middleExclude of exactly 0 uses the plain sweep; any other value is the fraction of
        /// the pooled count left out around each threshold.
        /// </summary>
        public static double getAuc(List<double> dataNeg, List<double> dataPos, double middleExclude = 0)
        {
            if (middleExclude == 0)
            {
                return getAuc2(dataNeg, dataPos);
            }
            return getAuc3(dataNeg, dataPos, middleExclude);
        }
        
        /// <summary>
        /// Higher scores count as positive: at threshold th, positives with score &gt;= th are true
        /// positives and negatives with score &gt;= th are false positives. Sweeping th down from
        /// the largest score makes both rates grow, and the last threshold is the minimum, so the
        /// curve ends at (1, 1). Example: with negatives {1} and positives {2}, th = 2 gives (0, 1)
        /// and adds 0, then th = 1 gives (1, 1) and adds 1 × 2 / 2, so the AUC is 1. An empty list
        /// makes a rate 0/0, which is NaN.
        /// </summary>
        public static double getAuc2(List<double> dataNeg, List<double> dataPos)
        {
            List<double> data0 = new List<double>(dataPos);
            data0.AddRange(dataNeg);
            data0.Sort();
            double prevTpr = 0, prevFpr = 0, auc = 0;

            for (int i = data0.Count - 1; i >= 0; i--)
            {
                double th = data0[i];
                double tp = 0, fn = 0, tn = 0, fp = 0;
                for (int j = 0; j < dataPos.Count; j++)
                {
                    if (dataPos[j] >= th)
                        tp += 1;
                    else
                        fn += 1;
                }
                for (int j = 0; j < dataNeg.Count; j++)
                {
                    if (dataNeg[j] < th)
                        tn += 1;
                    else
                        fp += 1;
                }
                // ROC計算
                var curTpr = tp / (tp + fn);
                var curTnr = tn / (fp + tn);
                var curFpr = 1.0 - curTnr;
                // Trapezoid between the previous ROC point and this one, starting from (0, 0);
                // tied scores repeat a point and add zero width.
                auc += (curFpr - prevFpr) * (curTpr + prevTpr) / 2;
                prevFpr = curFpr;
                prevTpr = curTpr;
            }

            return auc;
        }

        /// <summary>
        /// Around threshold index i, only scores at or above s1 count as predicted positive and
        /// only scores at or below s2 count as predicted negative. Scores strictly between the two
        /// stay out of all four counts. If all positives or all negatives fall in that band, a rate
        /// is 0/0 and becomes NaN.
        /// </summary>
        public static double getAuc3(List<double> dataNeg, List<double> dataPos, double middleExclude)
        {
            List<double> data0 = new List<double>(dataPos);
            data0.AddRange(dataNeg);
            data0.Sort();
            double prevTpr = 0, prevFpr = 0, auc = 0;

            for (int i = data0.Count - 1; i >= 0; i--)
            {
                // The band half-width is middleExclude / 2 of the pooled count, rounded and
                // clamped to the list ends. Example: with 10 scores and middleExclude 0.2 the
                // offset is 1, so at i = 5, s1 = data0[6] and s2 = data0[4].
                double s1 = data0[Math.Min(data0.Count - 1, (int)Math.Round(i + middleExclude / 2.0 * data0.Count))];
                double s2 = data0[Math.Max(0, (int)Math.Round(i - middleExclude / 2.0 * data0.Count))];
                double tp = 0, fn = 0, tn = 0, fp = 0;
                for (int j = 0; j < dataPos.Count; j++)
                {
                    if (dataPos[j] >= s1)
                        tp += 1;
                    else if (dataPos[j] <= s2)
                        fn += 1;
                }
                for (int j = 0; j < dataNeg.Count; j++)
                {
                    if (dataNeg[j] <= s2)
                        tn += 1;
                    else if (dataNeg[j] >= s1)
                        fp += 1;
                }
                // ROC計算
                var curTpr = tp / (tp + fn);
                var curTnr = tn / (fp + tn);
                var curFpr = 1.0 - curTnr;
                auc += (curFpr - prevFpr) * (curTpr + prevTpr) / 2;
                prevFpr = curFpr;
                prevTpr = curTpr;
            }

            return auc;
        }
		
		public static double[] getAucRandomBootstrap(List<double> dataNeg, List<double> dataPos, double middleExclude = 0, double randRatio = 0.66)
        {
            // Tags each score with its class in y (-1 negative, +1 positive) so that subsamples
            // keep their labels.
            var all = new List<DoublePoint2D>();
            foreach (var v in dataNeg)
            {
                all.Add(new DoublePoint2D(v, -1));
            }
            foreach (var v in dataPos)
            {
                all.Add(new DoublePoint2D(v, 1));
            }
            var list = new List<double>();
            Random rand1 = new Random();
            for (int cha = 0; cha < 1000; cha++)
            {
                var list1 = new List<int>();
                for (int ii = 0; ii < all.Count; ii++)
                    list1.Add(ii);
                var list2 = new List<int>();
                // Draws without replacement while j < randRatio × count, which gives the ceiling
                // of that product: 10 scores at 0.66 take 7.
                for (int j = 0; j < randRatio * all.Count; j++)
                {
                    int a = rand1.Next(list1.Count);
                    list2.Add(list1[a]);
                    list1.RemoveAt(a);
                }
                var datal = new List<double>();
                var data0 = new List<double>();
                foreach (var ii in list2)
                {
                    double s = all[ii].x;
                    if (all[ii].y >= 0)
                        datal.Add(s);
                    else
                        data0.Add(s);
                }
                double auc1 = getAuc(data0, datal, middleExclude);
                list.Add(auc1);
                }
            list.Sort();
            double mean = list.Average();
            // With 1000 sorted values, indices 50, 500 and 950 give roughly the 5th percentile,
            // the median and the 95th percentile; the mean goes third in the array.
            return new double[] { list[50], list[500], mean, list[950] };
        }

        private static double getStdev(List<double> vals)
        {
            double sum = 0, sum2 = 0, n = vals.Count;
            foreach (var val in vals) { sum += val; sum2 += val * val; }
            // Population standard deviation from the sum and the sum of squares, dividing by n
            // rather than n − 1.
            double stdev = Math.Sqrt((sum2 - sum * sum / n) / n);
            return stdev;
        }

        private static double getMedian(List<double> vals)
        {
            List<double> vals0 = new List<double>(vals);
            vals0.Sort();
            // For an even count this is the upper of the two middle values, not their average.
            double med = vals0[vals0.Count / 2];
            return med;
        }

        private static double getRange95(List<double> vals)
        {
            List<double> vals0 = new List<double>(vals);
            vals0.Sort();
            // Distance between the values at the rounded 95% and 5% positions; with 21 values it
            // is vals0[19] − vals0[1].
            double range = vals0[(int)Math.Round(0.95 * (vals0.Count - 1))] - vals0[(int)Math.Round(0.05 * (vals0.Count - 1))];
            return range;
        }

        public static double getVarianceSeparation(List<double> dataNeg, List<double> dataPos)
        {
            // Absolute mean difference over the standard deviation of the pooled data, so the
            // order of the two lists does not matter.
            double mean = dataNeg.Average() - dataPos.Average();
            List<double> allData = new List<double>(dataPos);
            allData.AddRange(dataNeg);
            double stdev = getStdev(allData);
            return Math.Abs(mean / stdev);
        }

        public static double getSeparation95(List<double> dataNeg, List<double> dataPos)
        {
            // Median analogue of the above: absolute median difference over the pooled 5–95%
            // range.
            double median = getMedian(dataNeg) - getMedian(dataPos);
            List<double> allData = new List<double>(dataPos);
            allData.AddRange(dataNeg);
            double range = getRange95(allData);
            return Math.Abs(median / range);
        }

        #endregion
    }
}
