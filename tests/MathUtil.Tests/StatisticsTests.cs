/*
 * Checks random deviates, ROC area measures and union–find helpers. The deviate test draws 20000
 * unseeded samples and accepts windows about seven standard errors wide. The ROC tests use short
 * score lists whose pairs can be counted by hand. The union–find tests trace a label array in
 * which a negative entry marks a root and holds its rank as a negative number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace MathUtil.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void DeviatesFollowTheirDistributions()
        {
            RandomNumberGenerator generator = new RandomNumberGenerator();
            List<double> uniform = Enumerable.Range(0, 20000).Select(i => generator.UniformDeviate(-1, 3)).ToList();
            Assert.All(uniform, u => Assert.InRange(u, -1, 3));
            // A uniform deviate on [-1, 3] has mean 1 and deviation 4/√12 ≈ 1.15.
            Assert.InRange(uniform.Average(), 0.9, 1.1);

            List<double> normal = Enumerable.Range(0, 20000).Select(i => generator.NormalDeviate(5, 2)).ToList();
            double mean = normal.Average();
            Assert.InRange(mean, 4.9, 5.1);
            // This is the population deviation about the sample mean, expected near 2.
            Assert.InRange(Math.Sqrt(normal.Select(v => (v - mean) * (v - mean)).Average()), 1.9, 2.1);
        }

        [Fact]
        public void AucIsTheShareOfOrderedPairs()
        {
            // Pairs (pos, neg): 2>1, 3>1, 3>2 and the tie 2=2 counting half: 3.5 of 4.
            List<double> neg = new List<double> { 1, 2 };
            List<double> pos = new List<double> { 2, 3 };
            Assert.Equal(0.875, RocAnalysis.getAuc(neg, pos), 12);
            Assert.Equal(0.875, RocAnalysis.getAuc2(neg, pos), 12);
        }

        [Fact]
        public void AucWithMiddleExcludeTakesTheThirdMethod()
        {
            List<double> neg = new List<double> { 1, 2, 3, 4, 6 };
            List<double> pos = new List<double> { 3.5, 5, 7, 8, 9 };
            double auc3 = RocAnalysis.getAuc3(neg, pos, 0.4);
            // Here the positives beat the negatives in 22 of 25 pairs, an AUC of 0.88; the result
            // with the middle excluded must differ from that.
            Assert.NotEqual(RocAnalysis.getAuc2(neg, pos), auc3, 6);
            // Passing the exclusion to getAuc must give exactly the value of getAuc3.
            Assert.Equal(auc3, RocAnalysis.getAuc(neg, pos, 0.4));
        }

        [Fact]
        public void SeparatedDataGiveFullBootstrapAucAndTheirSeparation()
        {
            List<double> neg = Enumerable.Range(1, 10).Select(i => (double)i).ToList();
            List<double> pos = Enumerable.Range(11, 10).Select(i => (double)i).ToList();
            // Every positive is above every negative, so each of the four returned numbers is 1.
            Assert.Equal(new double[] { 1, 1, 1, 1 }, RocAnalysis.getAucRandomBootstrap(neg, pos));

            // Means 2 and 6, pooled deviation sqrt(5); medians 3 and 7, spread 7 - 1.
            Assert.Equal(4 / Math.Sqrt(5), RocAnalysis.getVarianceSeparation(new List<double> { 1, 3 }, new List<double> { 5, 7 }), 12);
            // The variance separation's √5 equals the deviation of 1, 3, 5, 7 about their mean 4:
            // squares 9 + 1 + 1 + 9 = 20, over 4.
            Assert.Equal(4.0 / 6, RocAnalysis.getSeparation95(new List<double> { 1, 3 }, new List<double> { 5, 7 }), 12);
        }

        [Fact]
        public void UnionJoinsSetsUnderTheRootOfHigherRank()
        {
            int[] labels = { -1, -1, -1, -1, -1 };
            FindUnionUtils.union(labels, 0, 1);
            FindUnionUtils.union(labels, 2, 3);
            // Roots 0 and 2 both have entry -2. On a tie the first argument's root stays the root,
            // and its entry becomes -3.
            FindUnionUtils.union(labels, 1, 3);
            Assert.All(new[] { 0, 1, 2, 3 }, i => Assert.Equal(0, FindUnionUtils.find(labels, i)));
            Assert.Equal(4, FindUnionUtils.find(labels, 4));

            // 4 has the lower rank, so it joins under 0 though it is named first.
            FindUnionUtils.union(labels, 4, 0);
            Assert.Equal(0, FindUnionUtils.find(labels, 4));
            Assert.Equal(-3, labels[0]);

            // Joining two members of one set leaves its root a root.
            FindUnionUtils.union(labels, 1, 4);
            Assert.Equal(0, FindUnionUtils.find(labels, 1));
            Assert.Equal(-3, labels[0]);
        }

        [Fact]
        public void RootLabelFollowsTheTableToALabelWithoutEntry()
        {
            Hashtable fusion = new Hashtable { { 5, 3 }, { 3, 1 } };
            // 5 leads to 3 and 3 leads to 1, which has no entry, so 1 is the root; a label with no
            // entry is its own root.
            Assert.Equal(1, FindUnionUtils.findRootLabel(ref fusion, 5));
            Assert.Equal(7, FindUnionUtils.findRootLabel(ref fusion, 7));
        }
    }
}
