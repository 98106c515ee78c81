/*
 * Passes each collision on this object to CollisionHandler, with this object as sender, so
 * CollisionHandler must be assigned before any collision happens.
 */
#region Imports


using UnityEngine;

#endregion Imports

namespace DigitalRuby.PyroParticles
{
    public class FireCollisionForwardScript : MonoBehaviour
    {
        public ICollisionHandler CollisionHandler;

        public void OnCollisionEnter(Collision col)
        {
            CollisionHandler.HandleCollision(gameObject, col);
        }
    }
}
