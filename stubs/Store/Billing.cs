// Stands in for the app store's billing: a purchase is unpaid unless a test allowed it; nothing is restored.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppStore
{
    public static class Billing
    {
        private static readonly List<string> Allowed = new List<string>();

        static Billing()
        {
            StandIn.OnReset += Allowed.Clear;
        }

        public static bool IsRestoreSupported => false;

        // Only tests call this: the next purchase of productId is paid.
        public static void PayForTest(string productId)
        {
            Allowed.Add(productId);
        }

        public static void Purchase(string productId, Action<bool, string> done)
        {
            var paid = Allowed.Remove(productId);
            Console.WriteLine($"[Store] purchase {productId}: {(paid ? "paid" : "unpaid")}");
            StandIn.Post(() => done(paid, paid ? "" : "unpaid"));
        }

        public static void Restore(Action<List<string>> done)
        {
            Console.WriteLine("[Store] restore: nothing to restore");
            StandIn.Post(() => done(new List<string>()));
        }
    }
}
