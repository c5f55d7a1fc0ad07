using System;
using System.Collections.Generic;
using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// Helpers that the array calculation calls by their bare name.
    /// </summary>
    public static class Defines
    {
        /// <summary>
        /// The angle (degrees) in the accessory's specification closest to angle. False, leaving
        /// nearest as it was, when the accessory has no specified angles.
        /// </summary>
        public static bool getNearestAccessoryAngleFromSpecs(AccessoryType accessory, float angle, ref float nearest)
        {
            Data.AccessoryConfiguration configuration = Data.AccessoryConfigurationCollection.Instance[accessory];
            if (configuration == null || configuration.PossibleAngles.Count == 0)
            {
                return false;
            }
            List<float> angles = configuration.PossibleAngles;
            float best = angles[0];
            foreach (float candidate in angles)
            {
                if (Math.Abs(candidate - angle) < Math.Abs(best - angle))
                {
                    best = candidate;
                }
            }
            nearest = best;
            return true;
        }
    }
}
