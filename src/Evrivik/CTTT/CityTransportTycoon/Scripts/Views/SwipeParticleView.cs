/*
 * While enabled, follows touch input with a particle system: a touch moves the particles there and
 * starts them, a drag keeps them on the current point, and the end of the touch stops them.
 */
using Evrivik.Core.InputSystem;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class SwipeParticleView : BaseView
    {
        [SerializeField]
        private ParticleSystem swipeParticles;

        private void OnEnable()
        {
            InputSystem.onTouch += OnTouch;
            InputSystem.onDrag += OnDrag;
            InputSystem.onTouchEnd += OnTouchEnd;
        }

        /// <summary>
        /// Unsubscribing from the static input events here keeps a disabled or destroyed view from
        /// still receiving touches.
        /// </summary>
        private void OnDisable()
        {
            InputSystem.onTouch -= OnTouch;
            InputSystem.onDrag -= OnDrag;
            InputSystem.onTouchEnd -= OnTouchEnd;
        }

        private void OnTouch(Vector2 position)
        {
            MoveTo(position);
            swipeParticles.Play();
        }

        private void OnDrag(Vector2 previousPosition, Vector2 currentPosition)
        {
            MoveTo(currentPosition);
        }

        private void OnTouchEnd()
        {
            swipeParticles.Stop();
        }

        private void MoveTo(Vector2 position)
        {
            Transform particles = swipeParticles.transform;
            // Only x and y follow the touch; the particle system keeps its own z.
            particles.position = new Vector3(position.x, position.y, particles.position.z);
        }
    }
}
