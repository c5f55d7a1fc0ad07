using System;
using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// Maps a cabinet variant to the cabinet it is a variant of: the front and rear units of a
    /// cardioid stack, the cardioid and the horizontal versions share their cabinet's type, its
    /// speaker settings and its export type. Other types map to themselves.
    /// </summary>
    public sealed class SpeakerMapping
    {
        public static SpeakerMapping Instance { get; } = new SpeakerMapping();

        static readonly string[] VariantSuffixes = { "_Front", "_Rear", "_C", "_H" };

        public BoxTypes BoxTypeMap(BoxTypes boxType)
        {
            string name = boxType.ToString();
            foreach (string suffix in VariantSuffixes)
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal)
                    && Enum.TryParse(name.Substring(0, name.Length - suffix.Length), out BoxTypes cabinet))
                {
                    return cabinet;
                }
            }
            return boxType;
        }
    }
}
