/*
 * Simulates the bones under a root bone as a tree of Verlet particles and bends the bones to
 * follow them. SetupParticles walks the hierarchy depth-first into a flat list of bone, end and
 * exclusion records. AppendParticles turns that list into Particle objects linked to their
 * parents, and each particle samples its damping, elasticity, stiffness, inert and radius at its
 * normalized distance from the root. Each frame Update restores the bones' starting local pose.
 * LateUpdate then runs fixed-rate substeps of Step and Solver over all particles, or SkipStep when
 * no substep is due, and writes the results back through ApplyToBoneTransform.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Galvezo
{

public class BoneDynamics : MonoBehaviour
{
    public BoneDynamics() {}

    // Particle class.
    [System.Serializable]
    public class Particle
    {
        public readonly Particle[] Neighbors = new Particle[4];

        /// <summary>
        /// A particle either follows a bone, as here, or sits past the end of a leaf bone with Bone
        /// null; the root particle has a null Parent. BoneLength accumulates world distances along
        /// the chain from the root, so the root gets 0, and a bone 0.3 below a parent at 0.5 gets
        /// 0.8.
        /// </summary>
        public Particle(Transform bone, Particle parent)
        {
            Bone = bone;
            Parent = parent;
            var tmpPosition = Bone.position;
            PrevPosition = tmpPosition;
            Position = tmpPosition;
            StartLocalPosition = Bone.localPosition;
            StartLocalRotation = Bone.localRotation;
            if (Parent != null)
            {
                var parentLength = Parent.BoneLength;
                var diff = Parent.Bone.position - Position;
                BoneLength = parentLength + diff.magnitude;
            }
        }

        /// <summary>
        /// Builds the end particle for the leaf bone held by parent, which must not be null. With a
        /// positive endLength the offset continues the leaf's own segment: twice the leaf's
        /// position minus its parent's position lies one segment further on, and scaling its local
        /// coordinates by 0.5 puts the end half a segment past the leaf. Without a parent transform
        /// the offset is endLength along local X. With endLength zero or less, worldEndOffset is a
        /// world direction converted into the leaf's space.
        /// </summary>
        public Particle(Particle parent, float endLength, Vector3 worldEndOffset)
        {
            Parent = parent;

            var mTransform = Parent.Bone;
            if (endLength > 0.0f)
            {
                if (mTransform.parent != null)
                {
                    EndOffset = mTransform.InverseTransformPoint((mTransform.position * 2.0f) - mTransform.parent.position) * endLength;
                }else
                {
                    EndOffset = new Vector3(endLength, 0.0f, 0.0f);
                }
            }else
            {
                EndOffset = mTransform.InverseTransformPoint(worldEndOffset + mTransform.position);
            }

            var tmpPosition = mTransform.TransformPoint(EndOffset);
            PrevPosition = tmpPosition;
            Position = tmpPosition;

            var parentLength = Parent.BoneLength;
            var diff = mTransform.position - Position;
            BoneLength = parentLength + diff.magnitude;
        }

        public float Damping { get; set; }

        public float Elasticity { get; set; }

        public float Stiffness { get; set; }

        /// <summary>
        /// Share of the component's per-frame movement that Step adds to both positions, so the
        /// particle is carried along without gaining velocity from it.
        /// </summary>
        public float Inert { get; set; }

        public float Radius { get; set; }

        public float BoneLength { get; private set; }

        public Transform Bone { get; private set; }

        public Particle Parent { get; private set; }

        public Vector3 Position { get; set; }

        public Vector3 PrevPosition { get; set; }

        public Vector3 EndOffset { get; set; }

        public Vector3 StartLocalPosition { get; private set; }

        public Quaternion StartLocalRotation { get; private set; }

        public enum Direction
        {
            Left,
            Down,
            Right,
            Up
        }

        /// <summary>
        /// Maps CapsuleCollider.direction 0, 1 and 2 to the capsule's local axis.
        /// </summary>
        readonly Vector3[] CapsuleColliderDirection = { Vector3.right, Vector3.up, Vector3.forward };

        // Reset the position of the particle to current one.
        public void ResetPosition()
        {
            Vector3 tempPosition;

            // Putting both positions on the same point zeroes the Verlet velocity, so the particle
            // starts at rest.
            if (Bone != null)
            {
                tempPosition = Bone.position;
                PrevPosition = tempPosition;
                Position = tempPosition;
            }else
            {
                tempPosition = Parent.Bone.TransformPoint(EndOffset);
                PrevPosition = tempPosition;
                Position = tempPosition;
            }
        }
        //BoneLength is not same as restLength when not detecting collisions.
        private float RestBoneLength()
        {
            // Current world distance to the parent bone, or for an end particle the offset's
            // length after the parent's rotation and scale. Solver and SkipStep use this rather
            // than BoneLength, which is the distance accumulated from the root.
            if (Bone != null){
                return (Parent.Bone.position - Bone.position).magnitude;
            }else{
                return Parent.Bone.localToWorldMatrix.MultiplyVector(EndOffset).magnitude;
            }
        }

        // Verlet integration.
        public void Step(Vector3 move, Vector3 force)
        {
            // The root particle is pinned to its bone.
            if (Parent == null){
                PrevPosition = Position;
                Position = Bone.position;
            }else{
                // Velocity is the last displacement. The inert share of the movement is added to
                // both PrevPosition and Position, so the next velocity is
                // velocity*(1-Damping)+force and the carried movement never accumulates; with
                // Damping 0.1 a displacement of 1 carries 0.9.
                var velocity = Position - PrevPosition;
                var moveInert = move * Inert;
                PrevPosition = Position + moveInert;

                Position += (velocity * (1.0f - Damping)) + force + moveInert;
            }
        }

        public void SkipStep(Vector3 move)
        {
            if (Parent == null){
                PrevPosition = Position;
                Position = Bone.position;
            }else{
                // No integration here: both positions shift by the full movement, which keeps the
                // velocity. The particle is then only pulled back into shape without elasticity
                // and to its rest length.
                PrevPosition += move;
                Position += move;

                var restLength = RestBoneLength();
                KeepShape(restLength, false);
                // keep the length between parent and child
                KeepBoneLength(restLength);
            }
        }

        public void Solver(Transform root, CapsuleCollider[] colliders)
        {
            if (Parent == null) return;
            var restLength = RestBoneLength();

            // The length constraint runs after the shape pull and the collisions, so the particle
            // ends exactly restLength from its parent unless the two coincide.
            KeepShape(restLength, true);

            // colliders
            foreach (var c in colliders){
                Colide(root, c);
            }

            // keep the length between parent and child
            KeepBoneLength(restLength);
        }

        void KeepShape(float restLength, bool elasticityEnabled)
        {
            //Shape keeping
            //keep shape
            var worldPos = Parent.Position;
            var matrix = Parent.Bone.localToWorldMatrix;
            matrix.SetColumn(3, new Vector4(worldPos.x, worldPos.y, worldPos.z, 1.0f));

            var restPosition = (Bone != null) ? matrix.MultiplyPoint3x4(Bone.localPosition) : matrix.MultiplyPoint3x4(EndOffset);

            var diff = restPosition - Position;
            if (elasticityEnabled)
            {
                // Elasticity is the fraction of the gap closed per call: 0.1 moves a tenth of the
                // way.
                Position += diff * Elasticity;
            }

            diff = restPosition - Position;
            var length = diff.magnitude;
            // The particle is then clamped to a sphere around the rest position. With restLength
            // 1, Stiffness 0.1 allows 1.8, and Stiffness 1 allows 0, which snaps it onto the rest
            // position.
            var maxlength = restLength * (1.0f - Stiffness) * 2.0f;
            if (length > maxlength)
            {
                Position += diff * ((length - maxlength) / length);
            }
        }

        // Colliding particles.
        void Colide(Transform root, CapsuleCollider collider)
        {
            if (!collider.enabled) return;

            // The contact distance is the collider's scaled radius plus this particle's radius.
            var radius = GetCapsuleWorldScale(collider) + Radius;

            var dir = CapsuleColliderDirection[collider.direction];

            // The core segment joins the centres of the capsule's end spheres, half the height
            // minus the radius from its centre along its axis; height 2 and radius 0.5 puts them
            // 0.5 either side.
            var middle = dir * ((collider.height / 2.0f) - collider.radius);

            var c0 = collider.transform.TransformPoint(collider.center - middle);
            var c1 = collider.transform.TransformPoint(collider.center + middle);

            // find nearest point from the line
            var mirrorBase = c1 - c0;
            var toPosition = Position - c0;

            // calculate nearest point
            var d = (mirrorBase.sqrMagnitude > 0.0f) ? Vector3.Dot(mirrorBase, toPosition) / mirrorBase.sqrMagnitude : 0.0f;

            // Past either end the particle is pushed radially out from that endpoint to the
            // contact distance. Between the ends it is pushed out perpendicular to the segment by
            // the missing depth. A particle already outside is left alone.
            if (d < 0){
                var r = toPosition.magnitude;
                if (r < radius){
                    Position = c0 + (toPosition * (radius / r));
                }
            }else if (d > 1){
                var toBase = Position - c1;
                var r = (Position - c1).magnitude;
                if (r < radius){
                    Position = c1 + (toBase * (radius / r));
                }
            }else{
                var nearestPoint = toPosition - mirrorBase * d;
                var r = nearestPoint.magnitude;
                if (r < radius){
                    Position += (nearestPoint * ((radius - r) / r));
                }
            }
        }

        void KeepBoneLength(float boneLength)
        {
            var diff = Parent.Position - Position;
            var length = diff.magnitude;
            // Moves the particle along the line to its parent until their distance is boneLength:
            // at length 1.5 and boneLength 1 it moves a third of the way in, and a shorter length
            // gives a negative factor that pushes it outward.
            if (length > 0)
            {
                Position += diff * ((length - boneLength) / length);
            }
        }

        Vector3 MirrorVector(Vector3 v, Vector3 axis)
        {
            // Reflects v across the plane whose normal is axis; the transform axes that
            // UpdateBones passes have unit length, as a reflection requires.
            return v - (axis * (Vector3.Dot(v, axis) * 2.0f));
        }

        public void ApplyToBoneTransform(bool negativeScale, Vector3 axis)
        {
            if (Parent == null) return;

            // Only a parent bone with at most one child is turned, so a branching parent keeps its
            // pose. The rotation carries the parent's current world direction toward this child's
            // rest offset onto the simulated direction, which is mirrored first under a negative
            // scale.
            if (Parent.Bone.childCount <= 1){
                var localP = (Bone != null) ? Bone.localPosition : EndOffset;
                var tmp = Position - Parent.Position;
                if (negativeScale) tmp = MirrorVector (tmp, axis);
                var rotation = Quaternion.FromToRotation(Parent.Bone.TransformDirection(localP), tmp);
                Parent.Bone.rotation = rotation * Parent.Bone.rotation;
            }

            // Particles run parents first, so this position overrides wherever the parent's
            // rotation just carried the bone.
            if (Bone != null) Bone.position = Position;
        }

        float GetCapsuleWorldScale(CapsuleCollider capsule)
        {
            // Scales the radius by the smaller of the two lossyScale components that each case
            // names; any other direction value returns the unscaled radius.
            switch (capsule.direction)
            {
            case 0: // x
                return capsule.radius * ((capsule.transform.lossyScale.x < capsule.transform.lossyScale.z) ? capsule.transform.lossyScale.x : capsule.transform.lossyScale.z);
            case 1: // y
                return capsule.radius * ((capsule.transform.lossyScale.y < capsule.transform.lossyScale.z) ? capsule.transform.lossyScale.y : capsule.transform.lossyScale.z);
            case 2: // z
                return capsule.radius * ((capsule.transform.lossyScale.x < capsule.transform.lossyScale.y) ? capsule.transform.lossyScale.x : capsule.transform.lossyScale.y);
            default:
                break;
            }
            return capsule.radius;
        }
    } // class Particle

    [System.Serializable]
    public class DynamicsParameter01
    {
        [Range(0, 1)]
        public float value;
        public AnimationCurve distrib;

        public float Value(float time)
        {
            // time is the particle's normalized distance in 0..1. The curve multiplies value, a
            // missing or empty curve leaves it unchanged, and the result is clamped to 0..1, so
            // value 0.2 with curve 0.5 gives 0.1.
            var tmpValue = value;
            if (distrib != null && distrib.keys.Length > 0){
                tmpValue *= distrib.Evaluate(time);
            }
            return Mathf.Clamp01(tmpValue);
        }
    }

    [System.Serializable]
    public class DynamicsParameter
    {
        public float value;
        public AnimationCurve distrib;

        public float Value(float time)
        {
            var tmpValue = value;
            if (distrib != null && distrib.keys.Length > 0){
                tmpValue *= distrib.Evaluate(time);
            }
            // Clamped only from below, so values above 1, such as a radius, pass through.
            return Mathf.Max(tmpValue, 0.0f);
        }
    }

    private struct ExtractedBone
    {
        /// <summary>
        /// parent holds a name rather than a reference, and AppendParticles resolves it by name.
        /// </summary>
        public Transform transform;
        public ExtractedBoneState state;
        public string parent;
    }

    private enum ExtractedBoneState
    {
        /// <summary>
        /// Bone makes a particle. EndBone and Exclusion both break the chain being built in
        /// AppendParticles.
        /// </summary>
        Bone,
        EndBone,
        Exclusion
    }

    // Serialized fields.
    [SerializeField] float updateRate = 30.0f;
    /// <summary>
    /// Substeps run updateRate times per second, and this caps how many run in one frame.
    /// </summary>
    [SerializeField, Range(1, 5)] int maxNumberOfCalculations = 3;

    [SerializeField] Transform rootBone;

    [SerializeField] DynamicsParameter01 damping = new DynamicsParameter01 { value = 0.1f };

    [SerializeField] DynamicsParameter01 elasticity = new DynamicsParameter01 { value = 0.1f };

    [SerializeField] DynamicsParameter01 stiffness = new DynamicsParameter01 { value = 0.1f };

    [SerializeField] DynamicsParameter01 inert;

    [SerializeField] DynamicsParameter radius = new DynamicsParameter { value = 0.1f };

    /// <summary>
    /// Length of the end particle past each leaf, as a multiple of the leaf's own segment; with
    /// this and endOffset both zero, no end particles are made.
    /// </summary>
    [SerializeField] float endLength;

    [SerializeField] Vector3 endOffset;

    [SerializeField] Vector3 globalGravity;

    [SerializeField] Vector3 globalForce;

    /// <summary>
    /// These transforms and everything below them get no particles.
    /// </summary>
    [SerializeField] Transform[] exclusions;

    [SerializeField] CapsuleCollider[] colliders;

    /// <summary>
    /// When set, the simulation pauses while the main camera is farther away than
    /// maxDistanceFromCamera.
    /// </summary>
    [SerializeField] bool distantDisable = true;

    // Fields.
    [SerializeField] private float maxDistanceFromCamera = 20.0f;

    /// <summary>
    /// globalGravity in the root bone's local space, captured at setup.
    /// </summary>
    Vector3 localGravity;

    /// <summary>
    /// Component position in the previous frame, from which the per-frame movement is derived.
    /// </summary>
    Vector3 prevPosition;

    /// <summary>
    /// Time accumulated toward the next substep.
    /// </summary>
    float time;

    bool distantDisabled;

    List<Particle> particles = new List<Particle>();

    // Lifecycle.

    void Start()
    {
        SetupParticles();
    }

    void Update()
    {
        if (distantDisable && distantDisabled) return;
        // ApplyToBoneTransform multiplies onto the current rotation, so restoring the starting
        // pose every frame keeps those rotations from compounding.
        InitializeBonesTransform();
    }

    void LateUpdate()
    {
        // Check distance.
        if (distantDisable) CheckDistance();

        // Process updating.
        if (distantDisable && distantDisabled) return;
        UpdateBones(Time.deltaTime);
    }

    void OnEnable()
    {
        // Particles restart at the bones' current positions, at rest and with no pending movement.
        ResetParticlesPosition();
    }

    void OnDisable()
    {
        InitializeBonesTransform();
    }

    void OnValidate()
    {
        updateRate = Mathf.Max(updateRate, 0.0f);

        damping.value = Mathf.Clamp01(damping.value);
        elasticity.value = Mathf.Clamp01(elasticity.value);
        stiffness.value = Mathf.Clamp01(stiffness.value);
        inert.value = Mathf.Clamp01(inert.value);
        radius.value = Mathf.Max(radius.value, 0.0f);

        // In play mode an edit rebuilds all particles from the starting pose, which discards their
        // motion.
        if (Application.isEditor==true && Application.isPlaying==true)
        {
            InitializeBonesTransform();
            SetupParticles();
        }
    }

    void OnDrawGizmosSelected()
    {
        // Outside play mode the particles are rebuilt whenever this transform changes, so the
        // gizmos follow edits.
        if (!Application.isPlaying && (transform.hasChanged))
        {
            InitializeBonesTransform();
            SetupParticles();
        }

        foreach (var p in particles)
        {
            if (p.Parent != null)
            {
                Gizmos.DrawLine(p.Position, p.Parent.Position);
            }
            if (p.Radius > 0.0f){
                Gizmos.DrawWireSphere(p.Position, p.Radius);
            }
        }
    }

    void CheckDistance()
    {
        // Without a main camera the paused state stays as it is. Coming back into range resets the
        // particles, so the distance travelled while paused does not enter the velocity as one
        // jump.
        var cam = UnityEngine.Camera.main != null ? UnityEngine.Camera.main.transform : null;
        if (cam != null)
        {
            float dist = (cam.position - transform.position).sqrMagnitude;
            bool distnt = dist > maxDistanceFromCamera * maxDistanceFromCamera;
            if (distnt != distantDisabled)
            {
                if (distnt == false)
                {
                    ResetParticlesPosition();
                }
                distantDisabled = distnt;
            }
        }
    }

    // Setup particles.
    void SetupParticles()
    {
        particles.Clear();

        // A missing root leaves the list empty, and UpdateBones then returns at once.
        if (rootBone == null) return;

        localGravity = rootBone.InverseTransformDirection(globalGravity);
        prevPosition = transform.position;

        // Extruct root bones
        var bones = new List<ExtractedBone>();
        ExtractBones(rootBone, bones, rootBone.name);
        AppendParticles(bones);

        // Init particle's params.
        var boneTotalLength = 0.0f;
        // Dividing by the longest length gives curve times in 0..1: chain lengths 0, 0.5 and 1
        // sample the curves at 0, 0.5 and 1.
        particles.ForEach(p => boneTotalLength = Mathf.Max(boneTotalLength, p.BoneLength));

        foreach (var p in particles)
        {
            var length = p.BoneLength / boneTotalLength;
            p.Damping = damping.Value(length);
            p.Elasticity = elasticity.Value(length);
            p.Stiffness = stiffness.Value(length);
            p.Inert = inert.Value(length);
            p.Radius = radius.Value(length);
        }
    }

    void ExtractBones(Transform t, List<ExtractedBone> bones, string parentName)
    {
        // Depth-first, parents before children, with an EndBone marker right after each leaf; an
        // excluded transform is recorded and its subtree skipped.
        if (t == null) return;

        // Check exclusions
        if ((exclusions != null) && (exclusions.Any(e => e == t)))
        {
            var exclusion = new ExtractedBone(){ transform = t, state = ExtractedBoneState.Exclusion, parent = parentName };
            bones.Add(exclusion);
            return;
        }

        // Extract bone
        var bone = new ExtractedBone(){ transform = t, state = ExtractedBoneState.Bone, parent = parentName };
        bones.Add(bone);

        // Extract all its descendants
        for (int i = 0; i < t.childCount; ++i)
        {
            ExtractBones(t.GetChild(i), bones, t.name);
        }

        // Extract bone
        if (t.childCount == 0)
        {
            var endBone = new ExtractedBone(){ transform = null, state = ExtractedBoneState.EndBone, parent = parentName };
            bones.Add(endBone);
        }
    }

    void AppendParticles(List<ExtractedBone> bones)
    {
        // particle is the tail of the chain being built. A Bone right after a Bone is its first
        // child and links directly. After a marker, the next bone takes as parent the first
        // particle whose bone has that name, and the root finds none.
        Particle particle = null;

        foreach (var b in bones)
        {
            if (b.state == ExtractedBoneState.Bone)
            {
                if (particle == null) particle = particles.FirstOrDefault(p => p.Bone != null && p.Bone.name == b.parent);
                var particleParent = new Particle(b.transform, particle);
                particles.Add(particleParent);
                particle = particleParent;
            }else if (b.state == ExtractedBoneState.EndBone)
            {
                // The end particle hangs off the leaf that was just added.
                if ((endLength > 0.0f) || (endOffset != Vector3.zero))
                {
                    var endParticle = new Particle(particle, endLength, transform.TransformDirection(endOffset));
                    particles.Add(endParticle);
                }
                particle = null;
            }else
            {
                particle = null;
            }
        }
    }

    void ResetParticlesPosition()
    {
        foreach (var p in particles)
        {
            p.ResetPosition();
        }
        // Also zeroes the next frame's movement.
        prevPosition = transform.position;
    }

    void InitializeBonesTransform()
    {
        foreach (var p in particles)
        {
            if (p.Bone == null) continue;
            p.Bone.localPosition = p.StartLocalPosition;
            p.Bone.localRotation = p.StartLocalRotation;
        }
    }

    void UpdateBones(float delta)
    {
        if (particles.Count <= 0) return;

        // Update timer.
        var loopCount = 0;
        if (updateRate > 0.0f)
        {
            // At updateRate 30 the interval is about 0.0333 s, so a 0.05 s frame gives one substep
            // and carries about 0.0167 s over. Reaching the cap drops the leftover time. At
            // updateRate 0 no substep runs and every frame goes through SkipStep.
            var delay = 1.0f / updateRate;
            time += delta;
            while (time > delay)
            {
                time -= delay;
                if (++loopCount >= maxNumberOfCalculations)
                {
                    time = 0.0f;
                    break;
                }
            }
        }

        // The movement is applied in the first substep only and zeroed afterwards.
        var move = (transform.position - prevPosition);
        prevPosition = transform.position;

        // Verlet integration.
        if (loopCount > 0)
        {
           // The force scales with the size of the world scale's X component, whatever its sign.
           float k =  Mathf.Abs(transform.lossyScale.x);
            Vector3 f = CalcForce() * k;
            for (var i = 0; i < loopCount; ++i)
            {
                // Every particle steps before any is solved.
                foreach (var particle in particles)
                {
                    particle.Step(move, f);
                }
                foreach (var particle in particles)
                {
                    particle.Solver(transform, colliders);
                }

                move = Vector3.zero;
            }
        }else
        {
            // Skip
            foreach (var particle in particles)
            {
                particle.SkipStep(move);
            }
        }

        // Update bone states.
        var negativeScale = false;
        var axis = Vector3.zero;

        // Check self negative scales
        if (negativeScale == false)
        {
            if (transform.localScale.x < 0.0f){
                negativeScale = true;
                axis = transform.right;
            }
            if (transform.localScale.y < 0.0f){
                negativeScale = true;
                axis = transform.up;
            }
            if (transform.localScale.z < 0.0f){
                negativeScale = true;
                axis = transform.forward;
            }
        }

        // Check parent's negative scales
        var p = transform.parent;
        if (p != null)
        {
            if (negativeScale == false)
            {
                if (p.localScale.x < 0.0f){
                    negativeScale = true;
                    axis = p.right;
                }
            }

            if (negativeScale == false)
            {
                if (p.localScale.y < 0.0f){
                    negativeScale = true;
                    axis = p.up;
                }
            }

            if (negativeScale == false)
            {
                if (p.localScale.z < 0.0f){
                    negativeScale = true;
                    axis = p.forward;
                }
            }
        }

        // Apply
        foreach (var particle in particles)
        {
            particle.ApplyToBoneTransform (negativeScale, axis);
        }
    }

    Vector3 CalcForce()
    {
        // The setup-time gravity, turned by the root's current rotation, is projected onto the
        // gravity direction, and that positive share is subtracted. With gravity (0,-9.8,0) and an
        // unturned root all of it cancels. Turned 90 or 180 degrees, the projection is 0 or
        // clamped to 0, so full gravity applies; globalForce is always added.
        var gravity = globalGravity;
        var gn = gravity.normalized;
        var localgravity = rootBone.TransformDirection(localGravity);
        var gdot = Mathf.Max(Vector3.Dot(localgravity, gn), 0.0f);
        var diven = gn * gdot;
        gravity -= diven;

        return gravity + globalForce;
    }
} // class BoneDynamics
} // use namespace
