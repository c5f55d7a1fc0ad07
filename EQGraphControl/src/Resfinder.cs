/*
 * Empty type whose assembly and namespace locate this library's embedded bitmap resources.
 */
namespace EQGraphControl
{
    internal class Resfinder
    {
    }
}
