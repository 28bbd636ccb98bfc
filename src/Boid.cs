/*
 * Steers an enemy with flocking rules. Start fetches the Enemy on the same object and launches
 * beBoid, which runs once per physics step while that Enemy is alive. Each step it gathers
 * colliders on enemyMask within viewRadius, adds the subclass acceleration from calcVelocity plus
 * each enabled term (cohesion, separation, alignment, obstacle and food), scales each by
 * fixedDeltaTime, then applies friction. The code here only builds up velocity and does not move
 * the transform. Other boids read velocity through getVelocity for alignment, and outside code
 * adds impulses through pushFromOutside.
 */
using UnityEngine;

public abstract class Boid : MonoBehaviour {
    
        /// <summary>
        /// viewRadius bounds both the neighbour query and the food search; awareRadius bounds the
        /// obstacle query and the obstacle raycast.
        /// </summary>
        [SerializeField] protected float viewRadius = 1.5f;
        [SerializeField] protected float awareRadius = 1.5f;
    
        [Header("checkers")]
        [SerializeField] protected bool shMoveCenter = true;
        [SerializeField] protected bool shAvoidNeighs = true;
        [SerializeField] protected bool shBeAffected = true;
        [SerializeField] protected bool shAvoidObstacles = true;
        [SerializeField] protected bool shGoFood = true;

        /// <summary>
        /// These weights are not serialized, so they keep these values unless a subclass changes
        /// them.
        /// </summary>
        protected float centerMassWeight = 0.2f;

        protected float avoidBirdsWeight = 0.4f;

        protected float velocityWeight = 0.2f;

        protected float aboidObstacleWeight = 0.4f;

        protected float foodWeight = 0.4f;
        
        [SerializeField] protected bool showDebug;
        [SerializeField] protected LayerMask enemyMask;
        [SerializeField] protected LayerMask avoidMask;
        [SerializeField] protected LayerMask foodMask;
        protected LayerMask myLayer;
        /// <summary>
        /// Accumulated once per physics step and read by other boids through getVelocity; reset to
        /// zero once the owner dies.
        /// </summary>
        protected Vector3 velocity;
        /// <summary>
        /// Requires an Enemy on the same GameObject, because beBoid reads its IsAlive, CanMove,
        /// Friction and MoveSpeed.
        /// </summary>
        protected Enemy owner;

        /// <summary>
        /// Subclass-specific acceleration, added before the shared flocking terms on each step.
        /// </summary>
        protected abstract Vector3 calcVelocity();
        
        /// <summary>
        /// owner must be assigned before the coroutine starts, because beBoid reads owner.IsAlive
        /// straight away.
        /// </summary>
        private void Start() {
            myLayer = gameObject.layer;
            owner = GetComponent<Enemy>();
            StartCoroutine(beBoid());
        }
    
        protected System.Collections.IEnumerator beBoid() {

            while (owner.IsAlive) {
                
                // While the owner cannot move, the whole step is skipped, friction included, so
                // velocity is kept unchanged until movement resumes.
                if (!owner.CanMove){
                    yield return new WaitForFixedUpdate();
                    continue;
                }
                
                // This boid's own collider is included when it is on enemyMask. The helpers skip
                // it by the Boid it belongs to and divide by Length - 1 to count it out.
                Collider2D[] neighs = Physics2D
                    .OverlapCircleAll(transform.position,
                        viewRadius,
                        enemyMask);
                
                // каждая запись содержит ссылки на колайдерные тела объектов, которые находятся в зоне видимости

                // прочим объктам должно быть назначить дополнительную слоевую маску, чтобы не попадать в список

                Vector3 v = calcVelocity();
                
                // вычисляем векторную скорость

                velocity += v * Time.fixedDeltaTime;


                #region check complex vectors

                if (shMoveCenter) {
                    var moveToCM = moveToCenterMass(neighs);
                    velocity += moveToCM * Time.fixedDeltaTime;
                }

                if (shAvoidNeighs) {
                    var avNe = avoidNeighs(neighs);
                    velocity += avNe * Time.fixedDeltaTime;
                }
            
                if (shBeAffected) {
                    var affV = calcAffectedVelocity(neighs);
                    velocity += affV * Time.fixedDeltaTime;
                }
            
                if (shAvoidObstacles) {
                    var avOb = avoidObstacles();
                    velocity += avOb * Time.fixedDeltaTime;
                }

                if (shGoFood) {
                    var food = checkFood();
                    velocity += food * Time.fixedDeltaTime;
                }
            
                #endregion

                // Linear damping: with Friction 2 and a fixed step of 0.02, each step removes 2 ×
                // 0.02 = 4% of the velocity.
                velocity += -velocity * owner.Friction*Time.fixedDeltaTime;
            
                yield return new WaitForFixedUpdate();
            }

            // Zeroing velocity here means neighbours that still see this boid gain no alignment
            // pull from it.
            velocity = Vector3.zero;
        }

        /// <summary>
        /// Clamps speed to MoveSpeed while keeping direction; for example, (6,8) with MoveSpeed 5
        /// becomes (3,4).
        /// </summary>
        protected virtual void limitVelocity() {
            if (velocity.magnitude > owner.MoveSpeed)
                velocity = velocity.normalized * owner.MoveSpeed;
        }
    
        /// <summary>
        /// Cohesion term that pulls toward the mean position of the other colliders. With self at
        /// (0,0) and others at (2,0) and (4,0), Length is 3, so center is (6,0)/2 = (3,0) and the
        /// result is (0.6,0).
        /// </summary>
        protected virtual Vector3 moveToCenterMass (Collider2D[] neighs) {
            // Zero or one collider means no neighbours besides self, and returning here also keeps
            // the division by Length-1 from dividing by zero.
            if (neighs.Length <= 1)
                return Vector3.zero;
    
            var center = Vector3.zero;

            for (var i = 0; i < neighs.Length; i++) {
                // GetComponentInParent matches self even when the collider sits on a child object.
                if (neighs[i].GetComponentInParent<Boid>() == this)
                    continue;

                center += neighs[i].transform.position;
                if (showDebug)
                    Debug.DrawLine(transform.position, neighs[i].transform.position, Color.magenta);
            }

            center /= neighs.Length-1;
            if (showDebug)
                Debug.DrawLine(transform.position, center, Color.yellow);
            
            return (center - transform.position) * centerMassWeight;
        }
    
        /// <summary>
        /// Separation term that sums the offsets to neighbours closer than 0.7 units and returns
        /// the negated sum. For example, a neighbour at (0.5,0) from self gives (-0.2,0) after the
        /// 0.4 weight.
        /// </summary>
        protected virtual Vector3 avoidNeighs (Collider2D[] neighs) {
            if (neighs.Length <= 1)
                return Vector3.zero;
    
            var mDir = Vector3.zero;

            for (var i = 0; i < neighs.Length; i++) {
                if (neighs[i].GetComponentInParent<Boid>() == this)
                    continue;

                var dir = neighs[i].transform.position - transform.position;

                if (dir.magnitude < 0.7f)
                    mDir += dir;
            }
            
            if (showDebug)
                Debug.DrawRay(transform.position, -mDir, Color.cyan);
            
            return -mDir*avoidBirdsWeight;
        }
    
        protected virtual Vector3 calcAffectedVelocity(Collider2D[] neighs) {
            if (neighs.Length <= 1)
                return Vector3.zero;
    
            var sumVelocity = Vector3.zero;
            for (var i = 0; i < neighs.Length; i++) {
                // Assumes each collider on enemyMask has a Boid on itself or a parent.
                var boid = neighs[i].GetComponentInParent<Boid>();
                if (boid == this)
                    continue;

                sumVelocity += boid.getVelocity();

            }

            // A zero sum stays zero, so the division is skipped.
            if (sumVelocity.magnitude != 0)
                sumVelocity /= neighs.Length - 1;
            
            if (showDebug)
                Debug.DrawRay(transform.position, sumVelocity, Color.red);

            return sumVelocity * velocityWeight;
        }
    
        /// <summary>
        /// For each collider on avoidMask, other than this object, whose edge is within
        /// awareRadius, this casts a ray toward the collider. It then adds the vector
        /// BrinelixHelper.GetReflectedDirection returns for the unit direction and the hit normal.
        /// </summary>
        protected virtual Vector3 avoidObstacles() {
            var obst = Physics2D.OverlapCircleAll(transform.position,
                awareRadius,
                avoidMask);
            
            Vector3 dir = Vector3.zero;
            
            for (var i = 0; i < obst.Length; i++) {
                if (obst[i].gameObject == gameObject)
                    continue;

                Vector3 toObstacle = obst[i].transform.position - transform.position;
                // Subtracting extents.x approximates edge distance; a centre 2 units away with
                // extents.x 0.6 gives 1.4, which is under the default 1.5.
                if (toObstacle.magnitude - obst[i].bounds.extents.x < awareRadius) {
                    var hit = Physics2D.Raycast(transform.position, toObstacle, awareRadius,avoidMask);

                    dir += BrinelixHelper.GetReflectedDirection(toObstacle.normalized, hit.normal, 1f);
                }
            }
            
            if (showDebug)
                Debug.DrawRay(transform.position, -dir, Color.white);
            
            return dir*aboidObstacleWeight;
        }

        /// <summary>
        /// Returns a pull toward the first food collider that is not this object, in the order the
        /// query returns them, not toward the nearest; food at offset (2,1) gives (0.8,0.4).
        /// </summary>
        protected virtual Vector3 checkFood() {
            var hits = Physics2D.OverlapCircleAll(transform.position, viewRadius, foodMask);
            for (int i = 0; i < hits.Length; i++) {
                if (hits[i].gameObject == gameObject)
                    continue;
                Vector3 toFood = hits[i].transform.position - transform.position;
                
                if (showDebug)
                    Debug.DrawRay(transform.position, toFood, Color.white);
            
                return toFood*foodWeight;
            }

            return Vector3.zero;
        }

        public Vector3 getVelocity() {
            return velocity;
        }

        /// <summary>
        /// The force is scaled by fixedDeltaTime like the steering terms, so (10,0) adds (0.2,0) at
        /// a 0.02 step.
        /// </summary>
        public void pushFromOutside(Vector3 force) {
            velocity += force * Time.fixedDeltaTime;
        }
    }
