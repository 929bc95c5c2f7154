/*
 * Module whose empty Update adds nothing to CAppModule's behavior.
 */
using Zero.TelnoLio.Base;
namespace MMO
{
    public class RenderModule : CAppModule
    {
        public override void Update( )
        {
        }
    }
}
