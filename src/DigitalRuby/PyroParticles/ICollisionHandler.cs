#region Imports


using UnityEngine;

#endregion Imports

namespace DigitalRuby.PyroParticles
{
    /// <summary>
    /// Receives the collisions a FireCollisionForwardScript forwards.
    /// </summary>
    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, Collision collision);
    }
}
