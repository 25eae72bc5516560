/*
 * Moves a character across the XZ plane each LateUpdate, keeping it on the ground layer and
 * pushing it back off walls and map objects. Move and its variants run the input through a
 * corrector's first-pass methods, store the result and set the target yaw and Velocity, optionally
 * passing them to a synchronizer. ApplyMoving re-corrects that stored input every frame, clamps
 * the step against walls, moves the transform and turns it. FixedUpdate latches the trigger's wall
 * contact into HitWallOrMapObject, which Move, ApplyMoving and the synchronizer read.
 * OwnMovingCorrector adds stick dead zones, and OwnMovingSynchronizer emits movement events when
 * drift passes its thresholds.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Galvezo.Character.Moving {

	public class Mover : MonoBehaviour {

		public static readonly string groundMask = "GroundCollision";
		public static readonly string wallMask = "WallCollision";
		public static readonly string mapObjectMask = "MapObject";
		/// <summary>
		/// Reposition ignores targets closer than this on the XZ plane.
		/// </summary>
		protected const float ignoringDistance = 1f;          // 移動を無視する距離

		protected const float smoothRepositionTime = 1f;      // 滑らかに移動する時間
		/// <summary>
		/// From this XZ distance up, Reposition teleports; between 1 and 3 units it slides instead.
		/// </summary>
		protected const float warpingDistance = 3f;            // ワープとみなす移動する距離

		/// <summary>
		/// Timer handle that clears smoothRepositionVelocity; it is disposed when a newer
		/// reposition starts.
		/// </summary>
		private IDisposable smoothReposition;
		/// <summary>
		/// Starts with an empty handler so SetVelocity can invoke it without a null check.
		/// </summary>
		public event Action<Vector3> onChangeRunningVelocity = (vel) => { };

    public IMovingSynchronizer Synchronizer { get; set; }
    public IMovingCorrector Corrector { get; set; }

		public CollisionTrigger CollisionTrigger { get; private set; }

		public Rigidbody characterRigidbody;
		private CapsuleCollider capsuleCollider;
		private IDisposable layerNameDisposable;

		public bool IsSkill { get { return isSkill; } }

		/// <summary>
		/// MoveWithSkill sets this, and it is true while the skill's moving vector is nonzero;
		/// while true, Sync skips the synchronizer.
		/// </summary>
		private bool isSkill;                     // スキルの移動中に値を変更するか
        
    /// <summary>
    /// Added to every frame's step in ApplyMoving, on top of the input velocity.
    /// </summary>
    protected Vector3 smoothRepositionVelocity;    // 移動先に移動しようとする速度


		private bool usingGravity;                            // 重力を使うか
		private RaycastHit hitGround;                         // 地面のraycastのhit情報

		/// <summary>
		/// The trigger-stay callback sets this, and FixedUpdate copies and clears it, so the
		/// published flag covers only the latest physics step.
		/// </summary>
		private bool triggerStayObserver;                     // FixedUpdateで壁かマップオブジェクトに当たっているか

		/// <summary>
		/// Used with Vector3.Scale to drop the Y part of normals and directions.
		/// </summary>
		protected Vector3 vectorOneXZ = new Vector3(1f, 0f, 1f);

		public float TurnSpeed {
			get { return turnSpeed; }
			set { turnSpeed = value; }
		}

		private float turnSpeed = 10f;            // プレイヤの回り込みスピード

		public float Mass {
			get { return characterRigidbody.mass; }
			set { characterRigidbody.mass = value; }
		}

		public Quaternion TurnRotation { get; set; }
		public Vector3 Velocity { get; private set; }

		/// <summary>
		/// The setter runs SnapGround, so turning gravity on drops the character onto the ground at
		/// once.
		/// </summary>
		public bool UsingGravity { // 重力を使うか 
			get { return usingGravity; }
			set {
				usingGravity = value;
				SnapGround();
			}
		}

		/// <summary>
		/// Holds the input from the latest Move after first-pass correction; ApplyMoving replays it
		/// each frame, so motion continues until another Move replaces it.
		/// </summary>
		private MovementParameter lastInputOrigin = new MovementParameter();

		public string LayerName {
			get { return LayerMask.LayerToName(gameObject.layer); }
			set {
				gameObject.layer = LayerMask.NameToLayer(value);
				CollisionTrigger.SetDefaultLayer(gameObject.layer);
			}
		}

		private float height = 1.5f;           // キャラクタの身長
		/// <summary>
		/// The capsule centre sits at half height, so its bottom is at the transform origin: height
		/// 1.5 puts the centre at y 0.75. The null checks let this be set before Awake adds the
		/// collider and trigger.
		/// </summary>
		public float Height {
			get { return height; }
			set {
				height = value;
				if (capsuleCollider != null) {
					capsuleCollider.height = height;
					capsuleCollider.center = new Vector3(0, height / 2, 0);
				}
				if (CollisionTrigger != null) {
					CollisionTrigger.Height = height;
				}
			}
		}

		private float radius = 0.3f;           // キャラクタの半径
		public float Radius {
			get { return radius; }
			set {
				radius = value;
				if (capsuleCollider != null) {
					capsuleCollider.radius = radius;
				}
				if (CollisionTrigger != null) {
					CollisionTrigger.Radius = radius;
				}
			}
		}

		public bool Correcting { get; private set; }
		public bool Synchronizing { get; private set; }

		public bool Pause { get; set; }

		public RaycastHit HitGround {
			get { return hitGround; }
			private set { hitGround = value; }
		}

    public bool HitWallOrMapObject { get; set; }

		/// <summary>
		/// The Rigidbody it adds has rotation and Y frozen and gravity off, because vertical
		/// placement comes from SnapGround rather than physics.
		/// </summary>
		public virtual void Awake() {
      Synchronizer = new MovingSynchronizer();
      Corrector = new MovingCorrector();

			if (gameObject.GetComponent<Rigidbody>() == null) {
				characterRigidbody = gameObject.AddComponent<Rigidbody>();
				characterRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
				characterRigidbody.useGravity = false;
				characterRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
			}

			capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
			// Direction 1 is the Y axis, so the capsule stands upright.
			capsuleCollider.direction = 1;

			CollisionTrigger = gameObject.AddComponent<CollisionTrigger>();
			CollisionTrigger.onTriggerStay += (collision) => {
				// NameToLayer returns layer indices, and each one is shifted into a bit to form a
				// layer mask.
				var mask = (1 << LayerMask.NameToLayer(wallMask)) | (1 << LayerMask.NameToLayer(mapObjectMask));
				if (((1 << collision.gameObject.layer) & mask) != 0) {
					triggerStayObserver = true;
				}
			};

			// Drives ApplyMoving once per frame with that frame's delta time.
			this.LateUpdateAsObservable().Subscribe(count => ApplyMoving(Time.deltaTime));

			TurnRotation = transform.localRotation;

			// Starts at rest, which raises onChangeRunningVelocity with zero.
			SetVelocity(Vector3.zero, 0f, false);

			smoothRepositionVelocity = Vector3.zero;
			// Assigned through the property so the first ground snap runs here.
			UsingGravity = true;
		}

		protected virtual void Start() { SnapGround(); }

		private void FixedUpdate() {
			HitWallOrMapObject = triggerStayObserver;
			triggerStayObserver = false;
		}

		/// <summary>
		/// Keeps the current yaw and sends zero speed through correction and sync.
		/// </summary>
		public void Stop() {
			if (gameObject != null) {
				Move(Vector3.zero, transform.eulerAngles.y, 0f);
			}
		}
		public void StopWithSkill() {
			MoveWithSkill(Vector3.zero, transform.eulerAngles.y, 0f);
		}

		public void Stop(bool isSkill, bool correcting, bool sync) {
			Move(Vector3.zero, transform.eulerAngles.y, 0f, isSkill, correcting, sync);
		}

		/// <summary>
		/// Plain movement is corrected and synchronized and is not a skill.
		/// </summary>
		public void Move(Vector3 moving, float angle, float speed) { Move(moving, angle, speed, false, true, true); }

		/// <summary>
		/// Skill movement is corrected but not synchronized, and a zero vector, as from
		/// StopWithSkill, clears isSkill.
		/// </summary>
		public void MoveWithSkill(Vector3 moving, float angle, float speed) {
			this.isSkill = moving != Vector3.zero;
			Move(moving, angle, speed, true, true, false);
		}

    /// <summary>
    /// Movement while knocked down skips both the corrector and the synchronizer.
    /// </summary>
    public void MoveWithBlow(Vector3 moving, float angle, float speed) { // ダウ時の移動
      Move(moving, angle, speed, true, false, false);
    }

    /// <summary>
    /// A null corrector output means no value: a null angle leaves TurnRotation as it is. Without
    /// sync, a null moving or speed leaves Velocity unchanged. With OwnMovingCorrector, a stick of
    /// (0.1,0,0.1), about 0.14 long, gives zero moving, speed 0 and a null angle.
    /// </summary>
    public void Move(Vector3 moving, float angle, float speed, bool isSkill, bool correcting, bool sync) {

			Correcting = correcting;
			Synchronizing = sync;
			var sm = null as Vector3?;
			var sa = null as float?;
			var ss = null as float?;
			if (Correcting) {
				CorrectFirst(moving, angle, speed, out sm, out sa, out ss);
			} else {
				sm = moving;
				sa = angle;
				ss = speed;
			}

			// The input is stored with fallbacks before the wall push-out, so ApplyMoving replays
			// the corrected input rather than the adjusted one.
			lastInputOrigin.Update(sm ?? Vector3.zero, sa ?? TurnRotation.eulerAngles.y, ss ?? 0f, HitWallOrMapObject);
			if (sm != null) {
				if (sm.Value.magnitude > 0f) {
					var move = Vector3.Scale(new Vector3(1f, 0f, 1f), sm.Value);
					sm = move.normalized;
					var mask = (1 << LayerMask.NameToLayer(wallMask)) | (1 << LayerMask.NameToLayer(mapObjectMask));
					// While touching a wall, a ray from quarter height along the move direction,
					// up to two radii long, finds the wall. The character then shifts along the
					// flattened wall normal by the hit's distance perpendicular to the wall minus
					// Radius. Head-on at hit distance 0.5 with Radius 0.3, val is zero and dis is
					// 0.2.
					if (HitWallOrMapObject) {
						var startPosition = Vector3.up * this.Height * 0.25f;
						RaycastHit hit;
						if (Physics.Raycast(transform.position + startPosition, sm.Value, out hit, Radius * 2f, mask)) {
							var normal = Vector3.Scale(vectorOneXZ, hit.normal).normalized;
							var val = Vector3.ProjectOnPlane(sm.Value * hit.distance, normal);
							var dis = ((sm.Value * hit.distance) - val).magnitude - Radius;
							transform.position += normal * dis;
							SnapGround();
						}
					}
				}
			}

			// Sync fills any null value, and the parameters it returns are the ones applied.
			if (Synchronizing) {
				var param = Sync(sm, sa, ss);
				Reangle(param.angle);
				SetVelocity(param.moving, param.speed, isSkill);
			} else {
        if (sa != null) {
          Reangle(sa.Value);
        }
        if ((sm != null) && (ss != null)) {
          SetVelocity(sm.Value, ss.Value, isSkill);
        }
			}
		}

		/// <summary>
		/// The first-pass corrections run once per Move call, and Correct below runs every frame
		/// from ApplyMoving.
		/// </summary>
		private void CorrectFirst(Vector3 moving, float angle, float speed, out Vector3? m, out float? a, out float? s) {
			var position = transform.position;
			m = Corrector.CorrectMovingFirst(position, moving, angle, speed);
			a = Corrector.CorrectAngleFirst(position, moving, angle, speed);
			s = Corrector.CorrectSpeedFirst(position, moving, angle, speed);
		}

		private void Correct(Vector3 moving, float angle, float speed, out Vector3? m, out float? a, out float? s) {
			var position = transform.position;
			m = Corrector.CorrectMoving(position, moving, angle, speed);
			a = Corrector.CorrectAngle(position, moving, angle, speed);
			s = Corrector.CorrectSpeed(position, moving, angle, speed);
		}

		/// <summary>
		/// Null values become zero moving, the current turn yaw and zero speed. The synchronizer is
		/// not called during skill movement.
		/// </summary>
		private MovementParameter Sync(Vector3? m, float? a, float? s) {
      var moving = (m != null) ? m.Value : Vector3.zero;
			var angle = (a != null) ? a.Value : TurnRotation.eulerAngles.y;
      var speed = (s != null) ? s.Value : 0f;

      var p = new MovementParameter(moving, angle, speed, HitWallOrMapObject);

			if (!IsSkill) {
				Synchronizer.Sync(transform.position, p);
			}

			return p;
		}

		/// <summary>
		/// Distance is measured on XZ. At 0.5 nothing happens. At 2, a velocity equal to the offset
		/// runs for one second, covering about the offset. At 5 the character warps, unless a wall
		/// or map object lies between.
		/// </summary>
		public void Reposition(Vector3 position) {
			if (smoothReposition != null) {
				smoothReposition.Dispose();
				smoothReposition = null;
				smoothRepositionVelocity = Vector3.zero;
			}

			var sp = transform.localPosition;
			sp.y = 0f;
			var ep = position;
			ep.y = 0f;
			var d = ep - sp;

			if (d.magnitude < ignoringDistance) {
				smoothRepositionVelocity = Vector3.zero;
				return;
			}
			if (d.magnitude >= warpingDistance) {
				var mask = (1 << LayerMask.NameToLayer(wallMask)) | (1 << LayerMask.NameToLayer(mapObjectMask));
				var startPosition = Vector3.up * this.Height * 0.25f;
				RaycastHit hit;
				var dir = position - transform.position;
				if (Physics.Raycast(transform.position + startPosition, dir, out hit, dir.magnitude, mask)) {
					return;
				}
				transform.position = position;
				SnapGround();
			} else {
				smoothRepositionVelocity = new Vector3(d.x, 0, d.z);
				// AddTo(this) also disposes the timer when this GameObject is destroyed.
				smoothReposition = Observable.Timer(TimeSpan.FromMilliseconds(1000)).Subscribe((count) => {
					smoothRepositionVelocity = Vector3.zero;
				}).AddTo(this);
			}
		}

		/// <summary>
		/// Unlike Reposition, this ignores distance and walls and cancels any slide in progress.
		/// </summary>
		public void RepositionImmediate(Vector3 position) {
			if (smoothReposition != null) {
				smoothReposition.Dispose();
				smoothReposition = null;
			}

			smoothRepositionVelocity = Vector3.zero;
			transform.localPosition = position;
			SnapGround();
		}

		/// <summary>
		/// Only TurnRotation changes here. It is the fallback yaw in Move and the yaw ApplyMoving
		/// passes to Sync, while the visible rotation follows the stored input angle.
		/// </summary>
		public void Reangle(float angle) {
			var currentAngle = transform.localEulerAngles;
			TurnRotation = Quaternion.Euler(new Vector3(currentAngle.x, angle, currentAngle.z));
		}
		public void ReangleImmediate(float angle) {
			var currentAngle = transform.localEulerAngles;
			var turnAngle = new Vector3(currentAngle.x, angle, currentAngle.z);
			transform.localEulerAngles = turnAngle;
			TurnRotation = Quaternion.Euler(turnAngle);
		}

		public void ReangleImmediate() { ReangleImmediate(TurnRotation.eulerAngles.y); }

		/// <summary>
		/// A moving of (3,5,4) is flattened to (3,0,4), normalized to (0.6,0,0.8), then times speed
		/// 2 gives (1.2,0,1.6). Skill movement raises the event only when it stops.
		/// </summary>
		protected void SetVelocity(Vector3 moving, float speed, bool isSkill) {
			var move = moving;
			move.y = 0f;
			move.Normalize();
			Velocity = new Vector3(move.x, 0, move.z) * speed;
			if (!isSkill || Velocity == Vector3.zero) {
				onChangeRunningVelocity(Velocity);
			}
		}

		/// <summary>
		/// Rigidbody velocity is zeroed so physics adds no motion of its own. The yaw is
		/// round-tripped through a Quaternion, which brings it into 0 to 360, e.g. -90 becomes 270.
		/// </summary>
		public void ApplyMoving(float deltaTime) {
			if (!Pause) {
				characterRigidbody.velocity = Vector3.zero;

				Vector3? m;
				float? a;
				float? s;
				var inputAngle = lastInputOrigin.angle;
				var localAngle = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, inputAngle, transform.localEulerAngles.z)).eulerAngles.y;
				Correct(lastInputOrigin.Velocity, localAngle, lastInputOrigin.speed, out m, out a,
					out s);

				var sp = s ?? 0f;
				var targetPosition = m == null ? transform.position : transform.position + (m.Value * sp + smoothRepositionVelocity) * deltaTime;
				// This is the normalized direction of this frame's step, not a surface normal; it
				// is zero when there is no step.
				var normal = Vector3.Scale(vectorOneXZ, targetPosition - transform.position).normalized;

				var mask = (1 << LayerMask.NameToLayer(wallMask)) | (1 << LayerMask.NameToLayer(mapObjectMask));
				var startPosition = Vector3.up * this.Height * 0.25f;
				RaycastHit hit;
				if (HitWallOrMapObject && Physics.Raycast(transform.position + startPosition, normal, out hit, Radius * 2f, mask)) {
					var n = Vector3.Scale(vectorOneXZ, hit.normal).normalized;
					var val = Vector3.ProjectOnPlane(normal * hit.distance, n);
					var dis = ((normal * hit.distance) - val).magnitude - Radius;
					transform.position += HitWallOrMapObject ? (n * dis) : Vector3.zero;
					SnapGround();
				}

				// The step direction, current turn yaw and corrected speed go to Sync, and its
				// returned parameters size the final step.
				var param = Sync(normal, TurnRotation.eulerAngles.y, sp);

				targetPosition = transform.position + (param.moving * param.speed + smoothRepositionVelocity) * deltaTime;
				RaycastHit touchHit;
				// The line runs Radius past the target, and a hit cuts the step so the character
				// stops Radius short of it.
				if (Physics.Linecast(transform.position + startPosition, targetPosition + param.moving * Radius + startPosition, out touchHit, mask)) {
					targetPosition = transform.position + param.moving * (touchHit.distance - Radius);
				}

				// While touching a wall, the push-out above is the only move this frame.
				if (!HitWallOrMapObject) {
					transform.position = targetPosition;
					SnapGround();
				}

				var rotate = transform.localRotation;
				// Each frame covers turnSpeed·deltaTime of the remaining turn, e.g. 10·0.016 =
				// 0.16. A null corrected angle turns toward identity.
				transform.localRotation = Quaternion.Slerp(rotate, a != null ? Quaternion.Euler(0f, a.Value, 0f) : Quaternion.identity, turnSpeed * deltaTime);
			}
		}

		/// <summary>
		/// A line from 300 above to 300 below hits the ground layer, and the first hit from the top
		/// sets y. With no hit, or with gravity off, the position is unchanged.
		/// </summary>
		public virtual void SnapGround() {
			if (!usingGravity) {
				return;
			}

			Vector3 p1 = transform.position; Vector3 p2 = transform.position; p1.y += 300; p2.y -= 300;
			var layerMask = (1 << LayerMask.NameToLayer(groundMask));
			if (Physics.Linecast(p1, p2, out hitGround, layerMask)) {
				var tmpTranse = transform.position;
				tmpTranse.y = hitGround.point.y;
				transform.position = tmpTranse;
			}
		}

		/// <summary>
		/// The previous restore timer is disposed first so an older one cannot reset the layer
		/// early.
		/// </summary>
		public void SetLayerName(string name, string defaultName, TimeSpan duration) {
			if (layerNameDisposable != null) {
				layerNameDisposable.Dispose();
				layerNameDisposable = null;
			}

			LayerName = name;
			layerNameDisposable = Observable.Timer(duration).Subscribe(x => {
				LayerName = defaultName;
			});
		}

		private Vector3 GetLandedPosition(Vector3 position) {
			Vector3 p1 = position; Vector3 p2 = position; p1.y += 300; p2.y -= 300;
			var layerMask = (1 << LayerMask.NameToLayer(groundMask));
			RaycastHit hit;
			if (Physics.Linecast(p1, p2, out hit, layerMask)) {
				var landed = position;
				landed.y = hit.point.y;
				return landed;
			}

			return position;
		}
	} // Mover

	/// <summary>
	/// The first-pass methods return their input unchanged, and per frame only the moving vector is
	/// adjusted, by NormalizeOnSlope.
	/// </summary>
	public class MovingCorrector : IMovingCorrector {
		private readonly LayerMask groundMask = LayerMask.NameToLayer("GroundCollision");
		public virtual Vector3? CorrectMoving(Vector3 position, Vector3 moving, float angle, float speed) {
			moving.Normalize();
			return NormalizeOnSlope(position, moving);
		}
		public virtual float? CorrectAngle(Vector3 position, Vector3 moving, float angle, float speed) {
			return angle;
		}
		public virtual float? CorrectSpeed(Vector3 position, Vector3 moving, float angle, float speed) {
			return speed;
		}

    public Vector3? CorrectMovingFirst(Vector3 position, Vector3 moving, float angle, float speed) {
      return moving;
    }
    public float? CorrectAngleFirst(Vector3 position, Vector3 moving, float angle, float speed) {
      return angle;
    }
		public float? CorrectSpeedFirst(Vector3 position, Vector3 moving, float angle, float speed) {
			return speed;
		}

		/// <summary>
		/// Probes the ground 0.5·velocity ahead, from 1 above to 1 below, and points toward the
		/// hit. Y is cleared after normalizing, so slopes shorten the vector: a hit at (0.5,0.5,0)
		/// gives (0.707,0,0).
		/// </summary>
		private Vector3 NormalizeOnSlope(Vector3 position, Vector3 velocity) {
			RaycastHit hit;
			var velo = velocity;
			var start = position + 0.5f * velocity + Vector3.up * 1.0f;
			var end = position + 0.5f * velocity + Vector3.down * 1.0f;

			if (Physics.Linecast(start, end, out hit, 1 << (int)groundMask)) {
				velo = (hit.point - position).normalized;
			}
			velo.y = 0;
			return velo;
		}
	} // MovingCorrector

	public class MovingSynchronizer : IMovingSynchronizer {
		public void Sync(Vector3 position, MovementParameter param) {
		}
	} // MovingSynchronizer

	public class OwnMovingCorrector : IMovingCorrector {
		private const float moveThreshold = 0.25f;   // プレイヤの移動入力を無効とする長さ
		private const float turnThreshold = 0.15f;   // プレイヤの回り込みの長さを無視する長さ

		private MovingCorrector movingCorrector = new MovingCorrector();

		public Vector3? CorrectMoving(Vector3 position, Vector3 moving, float angle, float speed) {
			return movingCorrector.CorrectMoving(position, moving, angle, speed);
		}

		public float? CorrectAngle(Vector3 position, Vector3 moving, float angle, float speed) {
			return movingCorrector.CorrectAngle(position, moving, angle, speed);
		}

		public float? CorrectSpeed(Vector3 position, Vector3 moving, float angle, float speed) {
			return movingCorrector.CorrectSpeed(position, moving, angle, speed);
		}

    public Vector3? CorrectMovingFirst(Vector3 position, Vector3 moving, float angle, float speed) {
      // Below 0.25 the input counts as no movement; from 0.15 to 0.25 the character turns in place
      // without moving.
      return moving.magnitude < moveThreshold ? Vector3.zero : moving;
    }

    public float? CorrectAngleFirst(Vector3 position, Vector3 moving, float angle, float speed) {
      // Below 0.15 the angle is null, so Move keeps the current TurnRotation.
      return (moving.magnitude >= turnThreshold) ? Quaternion.LookRotation(moving).eulerAngles.y : (float?)null;
		}

		public float? CorrectSpeedFirst(Vector3 position, Vector3 moving, float angle, float speed) {
			return moving.magnitude < moveThreshold ? 0f : speed;
		}
	} // OwnMovingCorrector

	public class OwnMovingSynchronizer : IMovingSynchronizer {
		private static readonly LayerMask groundMask = LayerMask.NameToLayer("GroundCollision");
		private static readonly LayerMask wallMask = LayerMask.NameToLayer("WallCollision");
		private static readonly LayerMask mapObjectMask = LayerMask.NameToLayer("MapObject");

		/// <summary>
		/// Three seconds of real time between forced syncs, and also the horizon used to predict
		/// nextPosition.
		/// </summary>
		private float syncInterval = 3f;
		private float lastSyncTime = 0;

		public event Action<SolteRex.Action.Movement> onMove = (SolteRex.Action.Movement movement) => { };

		private float? lastSyncAngle;
		private Vector3? lastSyncMoving;
		private float? lastSyncSpeed;
		private Vector3? lastSyncPosition;

		private const float ignoringSyncAngle = 3f;           // 同期する際に無視する角度の差分（度数法）
		private const float ignoringSyncMovingMagnitude = 0.5f;     // 同期する際に無視する移動ベクトルの長さの差分
		private const float ignoringSyncMovingAngle = 3f;           // 同期する際に無視する移動ベクトルの角度の差分

		/// <summary>
		/// Keeps Stopping events from repeating unless the yaw changes by more than 3 degrees or
		/// the interval passes.
		/// </summary>
		private bool isStopping;

		private float height;
		private float radius;

		public OwnMovingSynchronizer(float h, float r) {
			height = h;
			radius = r;
		}

		public void Sync(Vector3 position, MovementParameter param) {
			if (param.moving == Vector3.zero || param.speed == 0f) {
				SyncStopping(position, param);
				return;
			}

			SyncRunning(position, param);
	
		}

		private void SyncStopping(Vector3 position, MovementParameter param) {
			if (onMove == null || (isStopping && !IsOverSyncAngle(param.angle) && !IsOverSyncInterval())) {
				return;
			}

			isStopping = true;
			onMove(GenerateMovement(SolteRex.Action.MovementType.Stopping, position, position, param.angle, 0f, 1f));
			lastSyncAngle = param.angle;
			lastSyncTime = Time.realtimeSinceStartup;
		}

		private void SyncRunning(Vector3 position, MovementParameter param) {
			if (onMove == null) {
				return;
			}

			isStopping = false;

			var velocity = param.Velocity;

			// All last-sync fields are updated before sending, so the next checks compare against
			// this event.
			if (IsOverSyncInterval() || IsOverSyncAngle(param.angle) || IsOverSyncMoving(velocity) || IsOverSyncDifference(position, param.speed)) {
				var nextPosition = position + syncInterval * velocity;

				var mask = (1 << (int)wallMask) | (1 << (int)mapObjectMask);

				lastSyncAngle = param.angle;
				lastSyncMoving = param.moving;
				lastSyncSpeed = param.speed;
				lastSyncPosition = position;
				lastSyncTime = Time.realtimeSinceStartup;

        // While touching a wall, the event reports the current position as both start and end.
        if (param.hitWallOrMapObject) {
          onMove(GenerateMovement(SolteRex.Action.MovementType.Running, position, position, param.angle, velocity.magnitude, 1f));
          return;
        }

				RaycastHit hit;
				var startPosition = Vector3.up * this.height * 0.25f;
				// A hit within two radii becomes a slide. The remaining predicted length is
				// projected onto the wall, and the start is placed Radius short of the hit.
				// Head-on at speed 2 and hit 0.4 with radius 0.3, v is zero, the endpoint is 0.1
				// ahead, and frame is 0.1/6, about 0.017, which scales speed.
				if (Physics.Linecast(position + startPosition, nextPosition + param.moving * this.radius + startPosition, out hit, mask)) {
					if (hit.distance < this.radius * 2) {
						var n = Vector3.Scale(new Vector3(1, 0, 1), hit.normal).normalized;
						var val = ((syncInterval * velocity).magnitude - hit.distance) * param.moving;
            var v = Vector3.ProjectOnPlane(val, n);

            nextPosition = position + param.moving * (hit.distance - this.radius);
            nextPosition += v;
            param.moving = v.normalized;

            var frame = (nextPosition - position).magnitude / (syncInterval * velocity).magnitude;
            frame = Mathf.Clamp(frame, 0, 1);
            param.speed = param.speed * frame;
						onMove(GenerateMovement(SolteRex.Action.MovementType.Running, position, nextPosition, param.angle, param.speed, frame));

            return;
					}
					// A farther hit places the endpoint Radius short of it, at full speed and
					// factor 1.
					nextPosition = position + param.moving * (hit.distance - (this.radius));
				}
				onMove(GenerateMovement(SolteRex.Action.MovementType.Running, position, nextPosition, param.angle, velocity.magnitude, 1));
			}
		}

		private bool IsOverSyncAngle(float angle) {
			return !lastSyncAngle.HasValue || Mathf.Abs(lastSyncAngle.Value - angle) > ignoringSyncAngle;
		}
		private bool IsOverSyncMoving(Vector3 velocity) {
			return !lastSyncMoving.HasValue 
        || ((lastSyncMoving.Value.normalized - velocity.normalized).magnitude > ignoringSyncMovingMagnitude)
			  || (Mathf.Abs(lastSyncSpeed.Value - velocity.magnitude) > ignoringSyncMovingMagnitude)
				|| (Vector3.Angle(lastSyncMoving.Value, velocity) > ignoringSyncMovingAngle);
		}

		/// <summary>
		/// realtimeSinceStartup ignores Time.timeScale, so pausing the game does not delay syncs.
		/// </summary>
		private bool IsOverSyncInterval() {
			return Time.realtimeSinceStartup - lastSyncTime > syncInterval;
		}

		/// <summary>
		/// Dead-reckons from the last sync using the current speed; drift beyond 2 units forces a
		/// sync.
		/// </summary>
		private bool IsOverSyncDifference(Vector3 position, float speed) {
			if (lastSyncPosition == null || lastSyncMoving == null) {
				return false;
			}

			var d = lastSyncPosition.Value + lastSyncMoving.Value * speed * (Time.realtimeSinceStartup - lastSyncTime) - position;
			return d.magnitude > 2f;
		}

		private bool IsGrounded(Vector3 position) {
			RaycastHit hit;
			return Physics.SphereCast(position + Vector3.up, 0.3f, Vector3.up * -1, out hit, 0.7f, (1 << (int)groundMask));
		}

		/// <summary>
		/// Only X and Z reach the movement, and speedFactor carries the slide fraction or 1.
		/// </summary>
		private SolteRex.Action.Movement GenerateMovement(
			SolteRex.Action.MovementType type,
			Vector3 from,
			Vector3 to,
			float angle,
			float speed,
			float speedFactor
		) {
			return new SolteRex.Action.Movement {
				type = type,
				fromX = from.x,
				fromZ = from.z,
				toX = to.x,
				toZ = to.z,
				angle = new SolteRex.Degree(angle),
				speed = speed,
				speedFactor = speedFactor,
			};
		}
	} // OwnMovingSynchronizer
} // Galvezo.Character.Moving
