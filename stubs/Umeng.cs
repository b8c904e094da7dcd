// Stand-in for the Umeng analytics SDK (Umeng.GA): prints each event instead of sending it.
using System;

namespace Umeng
{
    public static class GA
    {
        public enum BonusSource { Source9 = 9 }

        public static void PageBegin(string page) => Console.WriteLine("Analytics: open page " + page);
        public static void PageEnd(string page) => Console.WriteLine("Analytics: close page " + page);
        public static void Bonus(double coin, BonusSource source) => Console.WriteLine($"Analytics: bonus {coin} from {source}");
    }
}
