/*
 * Turns screen touches into hits on scene objects each frame. InputController wraps a
 * UnityTouchProvider that copies Unity's Input.touches into Touch objects. Input3D.Update
 * refreshes it and casts a ray from Camera.main through each touch point. It makes one Touch3D for
 * each 3D or 2D hit and links it to the previous frame's entry with the same finger id. With
 * NotifyTouchedObjects set, every IInputCatcher component on each hit object receives WasHitted.
 * Touches changes only in Update, so readers see the results of the latest call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Discord
{

    public class Input3D: IInput3D
    {
        /// <summary>
        /// Replaced rather than cleared in each Update, so while the new list is built it still
        /// holds the previous frame.
        /// </summary>
        private List<Touch3D> _touches = new List<Touch3D>();

        private readonly InputController _input = new InputController();

        public Input3D()
        {
        }

        public bool NotifyTouchedObjects
        {
            get;
            set;
        }

        public IEnumerable<Touch3D> Touches
        {
            get { return _touches; }
        }

        public void Update()
        {
            _input.Update();

            var newTouches = new List<Touch3D>();
            // A touch that hits nothing produces no entry, and a touch over several colliders
            // produces one entry per hit.
            foreach (var touch2D in _input.Touches)
            {
                var ray = Camera.main.ScreenPointToRay(
                    new Vector3(touch2D.Position.x, touch2D.Position.y));
                RaycastHit[] result3d = Physics.RaycastAll(ray);
                foreach (RaycastHit hit3d in result3d)
                {
                    var touch3d = new Touch3D
                    {
                        Touch2D = touch2D,
                        is3DHit = true,
                        Hit = hit3d
                    };
                    // Matched by finger id only. A finger that hit nothing last frame is treated
                    // as a first frame here, even if it began earlier.
                    var lastTouch = _touches.FirstOrDefault(t => t.Touch2D.Id == touch2D.Id);
                    if (lastTouch != null)
                    {
                        touch3d.PrevTouch2D = lastTouch.Touch2D;
                        // TouchLastFrame is copied only for a touch seen last frame, so a tap that
                        // begins and ends within one frame reports TouchLastFrame false.
                        touch3d.TouchLastFrame = touch2D.TouchLastFrame;
                    }
                    else
                    {
                        touch3d.TouchFirstFrame = true;
                    }
                    newTouches.Add(touch3d);
                }

                // The same ray is also tested against 2D colliders, so one touch can yield both 3D
                // and 2D entries.
                RaycastHit2D[] result2d = Physics2D.GetRayIntersectionAll(ray);
                foreach (RaycastHit2D hit2d in result2d)
                {
                    var touch3d = new Touch3D
                    {
                        Touch2D = touch2D,
                        is3DHit = false,
                        Hit2D = hit2d
                    };
                    var lastTouch = _touches.FirstOrDefault(t => t.Touch2D.Id == touch2D.Id);
                    if (lastTouch != null)
                    {
                        touch3d.PrevTouch2D = lastTouch.Touch2D;
                        touch3d.TouchLastFrame = touch2D.TouchLastFrame;
                    }
                    else
                    {
                        touch3d.TouchFirstFrame = true;
                    }
                    newTouches.Add(touch3d);
                }
            }

            _touches = newTouches;

            if (NotifyTouchedObjects)
            {
                foreach (var touch in _touches)
                {
                    GameObject gameObject = null;
                    if (touch.is3DHit)
                    {
                        gameObject = touch.Hit.collider.gameObject;
                    }
                    else
                    {
                        gameObject = touch.Hit2D.collider.gameObject;
                    }
                    // Unity's bool conversion also treats a destroyed object as missing.
                    if (gameObject)
                    {
                        var components = gameObject.GetComponents<MonoBehaviour>();
                        foreach (var comp in components)
                        {
                            // Every catcher on the object is called, once for each Touch3D that
                            // hit it.
                            if (typeof(IInputCatcher).IsAssignableFrom(comp.GetType()))
                            {
                                ((IInputCatcher)comp).WasHitted(touch);
                            }
                        }
                    }
                }
            }
        }
    }


    public class InputController
    {
        private readonly ITouchProvider _provider;

        public InputController()
        {
            Debug.Log("Using native touches");
            _provider = new UnityTouchProvider();
        }

        public IEnumerable<Touch> Touches
        {
            get { return _provider.Touches; }
        }

        public void Update()
        {
            _provider.Update();
        }


    }

    public class Touch
    {
        public int Id { get; set; }

        public Vector2 Position { get; set; }

        public Vector2 DeltaPosition { get; set; }

        public float DeltaTime { get; set; }

        public bool TouchFirstFrame { get; set; }

        public bool TouchLastFrame { get; set; }
    }

    public class Touch3D
    {
        public Touch Touch2D { get; set; }

        public Touch PrevTouch2D { get; set; }

        public RaycastHit Hit { get; set; }

        public RaycastHit2D Hit2D { get; set; }

        public bool is3DHit { get; set; }

        public bool TouchFirstFrame { get; set; }

        public bool TouchLastFrame { get; set; }
    }

    public class UnityTouchProvider : ITouchProvider
    {
        private readonly List<Touch> _touches = new List<Touch>();

        public UnityTouchProvider()
        {
        }

        public IEnumerable<Touch> Touches
        {
            get { return _touches; }
        }

        /// <summary>
        /// Rebuilt on each call, so Touches holds only the fingers of the current frame.
        /// </summary>
        public void Update()
        {
            _touches.Clear();

            foreach (var touch in Input.touches)
            {
                // Ended and Canceled both count as the last frame.
                _touches.Add(new Touch
                {
                    Id = touch.fingerId,
                    Position = touch.position,
                    DeltaPosition = touch.deltaPosition,
                    DeltaTime = touch.deltaTime,
                    TouchFirstFrame = touch.phase == TouchPhase.Began,
                    TouchLastFrame = touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended
                });
            }
        }
    }
}
