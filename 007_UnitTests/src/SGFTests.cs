using ELRITRA;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// Holds no tests and carries no TestFixture attribute.
    /// </summary>
    class SGFTests
    {
    }
}
