/*
 * Declares a single Draw method taking Graphics, a frame colour and a brush.
 */
using System.Drawing;

namespace ELRITRA
{
    public interface IFrameObject
    {
        void Draw(Graphics gr,
                 Color DrawFrame,
                 Brush DrawFrameBrush);
    }
}
