/*
 * Base module whose Init, Destroy, Update, FixedUpdate and LateUpdate are empty virtual hooks;
 * subclasses override only the ones they need.
 */
namespace Zero.TelnoLio.Base
{
    public class CAppModule
    {
        public virtual void Init( )
        {
        }

        public virtual void Destroy( )
        {
        }

        public virtual void Update( )
        {
        }

        public virtual void FixedUpdate( )
        {
        }

        public virtual void LateUpdate( )
        {
        }
    }
}
