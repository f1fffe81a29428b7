/*
 * Keeps a head-first linked list of ground positions laid down by the dog's head, adding one each
 * frame, and turns every tenth one into a point of a TubeRenderer body added at start. Each
 * LateUpdate applies queued growth, moves the body, tests the head against the body and the level
 * edge, and resets tube radii. It then steps the swallow-pulse coroutines that add bulges on top
 * of those radii, and recomputes the rear transform and the tube height. Eating starts a pulse
 * that runs down the tube; when the pulse reaches the end it queues growth, which resizes the tube
 * arrays and lets the list gain one point per frame. A mesh postprocess can overwrite the tube's
 * first and last vertices with the head and rear skinned meshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cynevik
{
    public class DogTube : MonoBehaviour
    {
        /// <summary>
        /// One trail sample: pos is the ground position, and flyingHeight lifts it; flyingPos is
        /// the lifted position that the tube and collisions use.
        /// </summary>
        private class ControlPoint
        {
            public Vector3 pos;
            /// <summary>
            /// Starts at 0 in every constructor and is only ever raised by UpdateFlyingPoints.
            /// </summary>
            public float flyingHeight;
        
            public ControlPoint(Vector3 pos, float flyingHeight)
            {
                this.pos = pos;
                this.flyingHeight = flyingHeight;
            }
        
            public ControlPoint(Vector3 pos)
            {
                this.pos = pos;
                this.flyingHeight = 0;
            }
        
            public ControlPoint(float x, float y, float z)
            {
                pos = new Vector3(x, y, z);
                this.flyingHeight = 0;
            }
        
            public Vector3 flyingPos
            {
                get { return new Vector3(pos.x, pos.y + flyingHeight, pos.z); }
            }
        }
    
        /// <summary>
        /// Raised by Extend with the growth time in seconds, counting one point per 1/60 s frame.
        /// </summary>
        public delegate void ExtendEventHandler(float duration);
        public event ExtendEventHandler Extended;
    
        public Transform dogHead;
        public Transform dogHeadMeshEnd;
        public Transform dogHeadModel;
        public Transform dogRear;
        public Transform dogRearMeshEnd;
        public Transform dogRearModel;
        public Transform dogArmature;
        public Vector2[] intersection;
        public float[] flyingBlendRatios;
        public AnimationCurve flyingPointsShape;
        public int flyingPointsCount;
        public bool debug;
        public bool attachHead;
        public bool attachRear;

        private Transform tf;
        private TubeRenderer tube;
        private GameManager gameManager;
        private SkinnedMesh dogHeadSkinnedMesh;
        private SkinnedMesh dogRearSkinnedMesh;
        private DogHeadBase dogHeadBase;
        private DogRearBase dogRearBase;

        public Material material;
        /// <summary>
        /// Growth requested by finished swallow effects, summed until the next LateUpdate applies
        /// it.
        /// </summary>
        private int pointsToExtend;
        /// <summary>
        /// Points still to be added; while above zero, Move keeps the old tail instead of removing
        /// it, so the list grows by one per frame.
        /// </summary>
        private int newPointCount;

        private Vector3[] dogHeadVertices;
        private float tubeInitialY;
        private float frameDuration;
        private int[] dogHeadTriangles;

        /// <summary>
        /// The last REAR_POINT_COUNT list entries trail behind the rendered tube; every
        /// POINTS_PER_TUBE_POINT-th entry before them becomes a tube point.
        /// </summary>
        private const int REAR_TUBE_POINT_COUNT = 1;
        private const int REAR_POINT_COUNT = 10;
        private const int INITIAL_POINT_COUNT = 41;
        private const int POINTS_PER_TUBE_POINT = 10;
        private const float TUBE_POINTS_PER_POINT =  1f / POINTS_PER_TUBE_POINT;

        private const float SWALLOW_PULSE_AMPLITUDE = 0.45f;
        private const int SWALLOW_PULSE_LENGTH = 2;

        public int vertexStart;
        public int vertexEnd;

        /// <summary>
        /// Compared against squared distance, so 50 means a reach of about 7.07 units.
        /// </summary>
        public float collisionDistanceSq = 50;
        /// <summary>
        /// The first 50 list entries lie right behind the head and are left out of the collision
        /// and nearest-point checks.
        /// </summary>
        public int collisionIgnoredPointsCount = 50;

        public int dogVelocityIncreaseMaxPoints = 3000;
        public float dogVelocityIncreaseMaxMultiplier = 1.25f;
    
        private Vector3 _tubeEndPosition;
        public Vector3 tubeEndPosition { get { return _tubeEndPosition; } }

        private Quaternion _tubeEndRotation;
        public Quaternion tubeEndRotation { get { return _tubeEndRotation; } }

        private float _tubeEndFlyingHeight;
        public float tubeEndFlyingHeight { get { return _tubeEndFlyingHeight; } }

        private Vector3? _nearestFlyingPoint;
        public Vector3? nearestFlyingPoint { get { return _nearestFlyingPoint; } }

        public float dogLengthMeters
        {
            // With the initial 41 points: 0.5 + 0.5 * 30 / 30 = 1.0 m.
            get { return 0.5f + 0.5f * (points.Count - REAR_POINT_COUNT - 1) / 30f; }
        }

        public float speedMultiplier
        {
            get
            {
                // Mathf.Lerp clamps its factor, so fewer than 41 points gives 1, and 41 + 1500
                // points gives 1.125 with the defaults.
                var dogDelta = points.Count - INITIAL_POINT_COUNT;
                var interpolator = (float) dogDelta / dogVelocityIncreaseMaxPoints;
                return Mathf.Lerp(1, dogVelocityIncreaseMaxMultiplier, interpolator);
            }
        }


        /// <summary>
        /// Newest sample first; the last node is the rear tip.
        /// </summary>
        private LinkedList<ControlPoint> points = new LinkedList<ControlPoint>();

        public bool move = true;
        public bool extending
        {
            get { return newPointCount > 0; }
        }

        public float secondLayerHeight = 2;
        public float firstLayerRepelVel = 1;
        public float FOOD_VELOCITY = 1;
        private List<IEnumerator> swallowFoodEffects = new List<IEnumerator>();

        /// <summary>
        /// Integer division: 41 points give 31 / 10 + 1 = 4 tube points, and 61 give 6.
        /// </summary>
        private static int GetTubePointCount(int pointCount)
        {
            return (pointCount - REAR_POINT_COUNT)/POINTS_PER_TUBE_POINT + 1;
        }

        // Use this for initialization
        void Start()
        {
            tube = gameObject.AddComponent<TubeRenderer>();
            tf = transform;
            dogHeadSkinnedMesh = dogHeadModel.GetComponent<SkinnedMesh>();
            dogRearSkinnedMesh = dogRearModel.GetComponent<SkinnedMesh>();
            dogHeadBase = dogHead.gameObject.GetComponent<DogHeadBase>();
            dogRearBase = dogRear.gameObject.GetComponent<DogRearBase>();
            gameManager = GameManager.instance;

            // A fixed frame length, used only to turn a point count into seconds for Extended.
            frameDuration = 1f / 60;
            tubeInitialY = tf.localPosition.y;
            int tubePointCount = GetTubePointCount(INITIAL_POINT_COUNT);

            tube.GetComponent<Renderer>().sharedMaterial = material;
            // The U range is the number of segments between tube points.
            UpdateUVRect(tubePointCount);
            tube.radius = 1;
            tube.edgeCount = 10;
            tube.customCircle = intersection;
            tube.caps = TubeRenderer.CapMode.None;
            tube.MarkDynamic();
            tube.uvRectCap = new Rect(0, 0, 1f/3, 1f/3);
            tube.points = new Vector3[tubePointCount];
            tube.radiuses = new float[tubePointCount];

            Vector3 headHalfPoint = dogHeadMeshEnd.position;
            var deltaX = MoveHead.SPEED;

            // Lays the starting body straight back along -z from the head, spaced one head step
            // apart.
            for (var i = 0; i < INITIAL_POINT_COUNT; ++i)
            {
                points.AddLast(new ControlPoint(headHalfPoint - new Vector3(0, 0, i * deltaX)));
            }

            tube.ForceUpdate();
            dogHeadVertices = dogHeadModel.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices;
            dogHeadTriangles = dogHeadModel.GetComponent<SkinnedMeshRenderer>().sharedMesh.triangles;
            // From here on the tube calls PostprocessTube on every mesh rebuild.
            tube.AddPostprocess(PostprocessTube);
        }

        private void UpdateUVRect(int tubePointCount)
        {
            tube.uvRect = new Rect(0, 0, tubePointCount - 1, 1);
        }

        void OnTriggerEnter(Collider col)
        {
            Debug.Log(col);
        }

        void LateUpdate()
        {
            if (move)
            {
                // Growth is applied before Move so that the same frame already keeps its tail
                // point.
                FillExtendRequest();
                Move();
                CheckCollision();
            }

            // Radii go back to 1 every frame, before the swallow effects add to them, so pulses
            // that overlap add up instead of piling up over frames.
            ResetRadiuses();

            // Advances each pulse by one step and drops those whose coroutine has ended; this runs
            // even after a collision has stopped the body.
            swallowFoodEffects.RemoveAll(e => !e.MoveNext());

            ComputeTubeEndTransform();
            SetTubeHeight();
        }

        /// <summary>
        /// Sets the height from the stored start value plus the head's offset, so the offset never
        /// builds up over frames.
        /// </summary>
        private void SetTubeHeight()
        {
            var p = tf.localPosition;
            p.y = tubeInitialY + dogHeadBase.tubeDeltaPosY;
            tf.localPosition = p;
        }

        /// <summary>
        /// Applies growth in one call and clears the request, so several pulses that finish in one
        /// frame become a single Extend.
        /// </summary>
        private void FillExtendRequest()
        {
            if (pointsToExtend > 0)
            {
                Extend(pointsToExtend);
                pointsToExtend = 0;
            }
        }

        /// <summary>
        /// Shifts the trail by one sample and rewrites tube.points in place from the list.
        /// </summary>
        private void Move()
        {
            Vector3 headHalfPoint = dogHeadMeshEnd.position;

            // A new head sample goes in front; dropping the last keeps the length fixed unless
            // growth is pending.
            points.AddFirst(new ControlPoint(headHalfPoint));
            if (newPointCount == 0)
            {
                points.RemoveLast();
            }

            UpdateFlyingPoints();

            var tubePoints = tube.points;
            var pointCount = points.Count;
            var tubeIndex = 0;
            // Sampling stops 20 entries before the tail: with 41 entries restIndex is 21, so
            // entries 0, 10 and 20 fill tube slots 0 to 2.
            var restIndex = pointCount - REAR_POINT_COUNT - POINTS_PER_TUBE_POINT;
            var pEnum = points.GetEnumerator();
            for (var index = 0; index < restIndex; ++index)
            {
                pEnum.MoveNext();
                if (index % POINTS_PER_TUBE_POINT == 0)
                {
                    var p = pEnum.Current;
                    var flyingPos = p.flyingPos;
                    tubePoints[tubeIndex] = flyingPos;
                    tubeIndex += 1;
                }
            }

            // Any slots left over repeat the last entry read (entry 20 above). Extend sizes the
            // tube for the final length at once, so during growth several trailing slots collapse
            // onto one point until the list catches up.
            for (; tubeIndex < tubePoints.Length; ++tubeIndex)
            {
                tubePoints[tubeIndex] = pEnum.Current.flyingPos;
            }
            // Assigns the edited array back through the property after it was changed in place.
            tube.points = tube.points;

            // One point of growth is used up for each frame in which the tail was kept.
            if (newPointCount > 0)
            {
                newPointCount--;
            }

            if (debug)
            {
                pEnum = points.GetEnumerator();
                Vector3 last = Vector3.zero;
                for (var index = 0; index < pointCount; ++index)
                {
                    pEnum.MoveNext();
                    var coord = pEnum.Current.pos;
                    var color = index < restIndex ? Color.cyan : Color.green;
                    if (last != Vector3.zero)
                    {
                        Debug.DrawLine(last, coord, color);
                    }
                    last = coord;
                }
            }
        }

        /// <summary>
        /// Lifts the newest flyingPointsCount samples along flyingPointsShape scaled by the head
        /// height. Math.Max keeps the highest value each sample has had, so a sample keeps its
        /// height after it moves back out of the window.
        /// </summary>
        private void UpdateFlyingPoints()
        {
            float headHeight = dogHeadBase.height;
        
            var index = 0;
            foreach (var controlPoint in points)
            {
                var pos = controlPoint.pos;
                var flyingHeight = controlPoint.flyingHeight;
                // Index 0 evaluates the curve at 1, and later samples move toward 0. With
                // flyingPointsCount = 10, index 5 uses curve(0.5).
                if (index < flyingPointsCount)
                {
                    var time = (float) index / flyingPointsCount;
                    var maxFlyingHeight = flyingPointsShape.Evaluate(1 - time) * headHeight;
                    flyingHeight = Mathf.Max(flyingHeight, maxFlyingHeight);
                }
                controlPoint.flyingHeight = flyingHeight;
                ++index;
            }

            // Recomputed here because the heights have just changed.
            _nearestFlyingPoint = GetNearestFlyingPoint();
        }

        /// <summary>
        /// Places the tube end at the tenth-from-last sample, facing horizontally from the rear tip
        /// toward it, and keeps its lift for other code to read.
        /// </summary>
        private void ComputeTubeEndTransform()
        {
            var rearEnd = points.Last.Value.flyingPos;
            var rearPoint = GetLastRenderedPoint().Value;
            var rearPointFlyingPos = rearPoint.flyingPos;

            // Zeroing y keeps the rear rotation level even when the two samples have different
            // lifts.
            var tangent = rearPointFlyingPos - rearEnd;
            tangent.y = 0;

            _tubeEndPosition = rearPointFlyingPos;
            _tubeEndFlyingHeight = rearPoint.flyingHeight;
            _tubeEndRotation = Quaternion.LookRotation(tangent, Vector3.up);

            Debug.DrawLine(rearPointFlyingPos, rearEnd);
        }

        /// <summary>
        /// Walks back nine links from the last node, so it returns the tenth from the end (index 31
        /// of 41).
        /// </summary>
        private LinkedListNode<ControlPoint> GetLastRenderedPoint()
        {
            var last = points.Last;
            var enumerator = last;
            for (var i = 1; i < REAR_POINT_COUNT; ++i)
            {
                enumerator = enumerator.Previous;
            }

            return enumerator;
        }

        /// <summary>
        /// Queues a pulse that LateUpdate steps once per frame. The growth itself is requested only
        /// when the pulse has run the length of the tube.
        /// </summary>
        public void StartExtendAnimation(int pointsToExtend)
        {
            swallowFoodEffects.Add(SwallowFoodEffect(pointsToExtend));
        }

        /// <summary>
        /// Adds to the pending total, which is applied at the start of the next LateUpdate.
        /// </summary>
        private void RequestExtend(int pointsToExtend)
        {
            this.pointsToExtend += pointsToExtend;
        }

        /// <summary>
        /// Sizes the tube for the length the list will reach, counting growth already in progress.
        /// Example: 41 points, none pending, 20 more gives 61, which is 6 tube points.
        /// </summary>
        private void Extend(int additionalPoints)
        {
            var pointCount = points.Count;
            var totalPointCount = pointCount + newPointCount + additionalPoints;
            var tubePointCount = GetTubePointCount(totalPointCount);
            var newPoints = tube.points;
            // Array.Resize keeps the existing points; new slots stay at zero until Move fills
            // them.
            System.Array.Resize(ref newPoints, tubePointCount);
            UpdateUVRect(tubePointCount);
            tube.points = newPoints;
            tube.radiuses = new float[tubePointCount];
            // Increased after the size is computed, so earlier pending points are not counted
            // twice.
            newPointCount += additionalPoints;

            if (Extended != null)
            {
                // 30 points gives 0.5 s.
                Extended(additionalPoints * frameDuration);
            }
        }

        private void PrintLL(LinkedList<ControlPoint> list)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var controlPoint in points)
            {
                sb.Append(controlPoint.pos).Append("\n");
            }
            Debug.Log(sb.ToString());
        }
    
        /// <summary>
        /// A hit stops all further movement: Move and CheckCollision run only while move is true.
        /// </summary>
        void CheckCollision()
        {
            if (CheckCollisions())
            {
                dogHeadBase.StartCollision();
                dogRearBase.StartCollision();
                move = false;
            }
        }

        /// <summary>
        /// Draws tube points as small spheres and a line from the head to each body point within
        /// collision reach.
        /// </summary>
        void OnDrawGizmos()
        {
            if (tube != null)
            {
                Gizmos.color = Color.gray;
                foreach (var point in tube.points)
                {
                    Gizmos.DrawSphere(point, TUBE_POINTS_PER_POINT);
                }
            }

            // Start does not run in edit mode, so the head base is looked up here when it is
            // missing.
            if (dogHeadBase == null)
            {
                dogHeadBase = dogHead.GetComponent<DogHeadBase>();
            }

            CheckCollisions((head, point) =>
            {
                Gizmos.DrawLine(head, point);
            });
        }

        /// <summary>
        /// The optional action receives the head position and each body point that is hit; only the
        /// tube test calls it.
        /// </summary>
        private bool CheckCollisions(System.Action<Vector3, Vector3> act = null)
        {
            var head = CollisionHeadPos();
            // The non-short-circuit | runs both tests, so the tube test still calls act when the
            // fence has already been hit.
            return CollidedWithTube(act, head) | CollidedWithFence(act, head);
        }

        /// <summary>
        /// The head position raised by the head height, matching the lifted body points it is
        /// compared with.
        /// </summary>
        private Vector3 CollisionHeadPos()
        {
            return dogHeadBase.head.position + Vector3.up * dogHeadBase.height;
        }

        /// <summary>
        /// Reports a hit if any sample beyond the ignored head section is inside
        /// collisionDistanceSq, and calls act for every such sample.
        /// </summary>
        private bool CollidedWithTube(System.Action<Vector3, Vector3> act, Vector3 head)
        {
            var index = 0;
            var collided = false;
            foreach (var controlPoint in points)
            {
                if (index >= collisionIgnoredPointsCount)
                {
                    var point = controlPoint.flyingPos;
                    var distanceSq = (point - head).sqrMagnitude;
                    if (distanceSq < collisionDistanceSq)
                    {
                        if (act != null)
                        {
                            act(head, point);
                        }
                        collided = true;
                    }
                }
                ++index;
            }

            return collided;
        }

        /// <summary>
        /// Among samples beyond the ignored section whose lift passes
        /// DogRearBase.ShouldTriggerFlyingAnimation, returns the ground position closest to the
        /// raised head, or null if there is none.
        /// </summary>
        private Vector3? GetNearestFlyingPoint()
        {
            var index = 0;
            var distance = float.MaxValue;
            var headPos = CollisionHeadPos();
        
            Vector3? nearestPoint = null;
            foreach (var controlPoint in points)
            {
                if (index >= collisionIgnoredPointsCount && 
                    DogRearBase.ShouldTriggerFlyingAnimation(controlPoint.flyingHeight))
                {
                    // The ground position is both measured and returned here, not flyingPos.
                    var point = controlPoint.pos;
                    var distanceToPointSq = (point - headPos).sqrMagnitude;
                    if (distanceToPointSq < distance)
                    {
                        distance = distanceToPointSq;
                        nearestPoint = point;
                    }
                }
                ++index;
            }

            return nearestPoint;
        }

        /// <summary>
        /// Counts the head as outside once it leaves the level bounds shrunk by 1 unit on each
        /// side, tested on x and z. It reports no hit when there is no GameManager, as in edit-mode
        /// gizmos.
        /// </summary>
        private bool CollidedWithFence(System.Action<Vector3, Vector3> act, Vector3 head)
        {
            if (gameManager == null)
            {
                return false;
            }

            var delta = 1f;
            var bounds = gameManager.levelBounds;
            var x = bounds.xMin + delta;
            var y = bounds.yMin + delta;
            var width = bounds.width - 2 * delta;
            var height = bounds.height - 2 * delta;
            var playableBounds = new Rect(x, y, width, height);

            return !playableBounds.Contains(new Vector2(head.x, head.z));
        }

        /// <summary>
        /// Runs after each tube mesh build and, depending on the flags, replaces the vertex and
        /// normal data at the ends with the dog's skinned meshes.
        /// </summary>
        private void PostprocessTube(Vector3[] vertices, Vector3[] normals, Vector4[] tangents)
        {
            if (attachHead)
            {
                AttachTubeToHead(vertices, normals, tangents);
            }
            if (attachRear)
            {
                AttachTubeToRear(vertices, normals, tangents);
            }
        }

        /// <summary>
        /// Copies the head mesh over the first tube vertices, shifted by the tube object's local
        /// position.
        /// </summary>
        void AttachTubeToHead(Vector3[] vertices, Vector3[] normals, Vector4[] tangents)
        {
            var rootPos = tf.localPosition;
            var dogHeadVertices = dogHeadSkinnedMesh.vertices;
            var dogHeadNormals = dogHeadSkinnedMesh.normals;
            // The loop goes one past the mesh length, and the modulo sends that extra slot back to
            // head vertex 0.
            for (var index = 0; index <= dogHeadVertices.Length; ++index)
            {
                vertices[index] = dogHeadVertices[index % dogHeadVertices.Length] - rootPos;
            }

            for (var index = 0; index <= dogHeadNormals.Length; ++index)
            {
                normals[index] = dogHeadNormals[index % dogHeadNormals.Length];
            }
        
        }

        private void HeadDebug(Vector3[] vertices, Vector3[] normals, Color c)
        {
            var rootPos = tf.localPosition;
            for (var index = 0; index < 1; ++index)
            {
                var color = index == 0 ? c : Color.white;
                Debug.DrawRay(vertices[index] + rootPos, normals[index], color);
            }
        }

        /// <summary>
        /// Copies the rear mesh over the last rear-vertex-count + 1 tube vertices, with a rotated
        /// source index.
        /// </summary>
        void AttachTubeToRear(Vector3[] vertices, Vector3[] normals, Vector4[] tangents)
        {
            var rootPos = tf.localPosition;
            // The source rotation depends on the tube length. Example: 100 mesh vertices, 20 rear
            // vertices and 4 tube points give minIndex 79 and offset 12, so vertex 79 takes rear
            // vertex 91 % 20 = 11.
            var precedingPointsOfTube = tube.points.Length + 8;
            var dogRearVertices = dogRearSkinnedMesh.vertices;
            var dogRearNormals = dogRearSkinnedMesh.normals;
            var maxIndex = vertices.Length - 1;
            var minIndex = maxIndex - dogRearVertices.Length;
            for (var index = minIndex; index <= maxIndex; ++index)
            {
                vertices[index] = dogRearVertices[(index + precedingPointsOfTube) % dogRearVertices.Length] - rootPos;
            }

            for (var index = minIndex; index <= maxIndex; ++index)
            {
                normals[index] = dogRearNormals[(index + precedingPointsOfTube) % dogRearNormals.Length];
            }
        }

        /// <summary>
        /// Writes into the tube's radius array in place.
        /// </summary>
        private void ResetRadiuses()
        {
            var radiuses = tube.radiuses;
            for (var index = 0; index < radiuses.Length; ++index)
            {
                radiuses[index] = 1f;
            }
        }

        /// <summary>
        /// Sends a bulge of width pi down the tube, moving FOOD_VELOCITY tube points per second. It
        /// kicks the rear once and then queues the growth.
        /// </summary>
        IEnumerator SwallowFoodEffect(int pointsToExtend)
        {
            var startTime = Time.time;
            var rearKicked = false;
            int max;
            float time;

            do
            {
                // Read again each frame because growth can resize tube.points while the pulse
                // runs.
                max = tube.points.Length;
                time = Time.time - startTime;
                float decayPoints = REAR_POINT_COUNT;
                float decayStart = max - decayPoints;

                for (var x = 0; x < max; ++x)
                {
                    var angle = SwallowFoodAngle(time, x);
                    angle = Mathf.Clamp(angle, 0, Mathf.PI);
                    // Mathf.Lerp clamps its factor. With 4 tube points decayStart is -6, so slot 0
                    // is scaled by 0.7 and slot 3 by 0.55.
                    var decay = Mathf.Lerp(1, 0.5f, (x - decayStart) / decayPoints);
                    var amplitude = SWALLOW_PULSE_AMPLITUDE * decay;
                    // The clamped angle makes slots the pulse has not reached, or has already
                    // passed, add nothing.
                    var radius = amplitude * Mathf.Sin(angle);
                    tube.radiuses[x] += radius;
                }

                // Fires once, when the pulse front passes rearKickPointEndOffset slots before the
                // end.
                if (SwallowFoodAngle(time, max - rearKickPointEndOffset) > 0 && !rearKicked)
                {
                    dogRearBase.StartRearKick();
                    rearKicked = true;
                }

                yield return null;
            } while (SwallowFoodAngle(time, max) < 0);

            // Growth is only queued here, so the tube lengthens one point per frame after the
            // pulse has finished.
            RequestExtend(pointsToExtend);
        }

        /// <summary>
        /// Goes above zero at slot x once the pulse front has passed it; negative values mean it
        /// has not reached the slot yet.
        /// </summary>
        private float SwallowFoodAngle(float time, int x)
        {
            return FOOD_VELOCITY * time - x;
        }

        public int rearKickPointEndOffset;

        private void ShiftForward<T>(T[] array)
        {
            for (var index = array.Length - 1; index > 0; --index)
            {
                array[index] = array[index - 1];
            }
        }
    }
}
