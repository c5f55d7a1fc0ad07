/*
 * Empty test fixture; it declares no tests yet.
 */
using ELRITRA;

using LACModel;

using NUnit.Framework;


namespace UnitTests
{
    [TestFixture]
    public class DDATests
    {
    }
}
