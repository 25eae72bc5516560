/*
 * Converts between decoded MessagePack values and the game's wrapper, vector and enum types, in
 * both directions. Each Unbox_ method takes an IDecoded node and writes its result to an out
 * parameter. Composite types are built from array elements by position, and wrapper IDs and
 * numbers are built by calling the primitive Unbox_ helpers. Each Box method turns a value into a
 * plain object (string, float, int or object[]) that MsgPackEncoder.Write accepts, so a wrapper is
 * sent as its inner Value and an enum as its int.
 */
using SolteRex.Action;
using MsgPack;

namespace SolteRex {
    public static class Boxers {
        /// <summary>
        /// The IDecoded implementation decodes the string itself; MsgPackDecoded reads it as UTF-8
        /// bytes. Every string-backed ID unboxer below goes through here.
        /// </summary>
        public static void Unbox_string(out string x, IDecoded o) {
            x = o.UnboxString();
        }

        /// <summary>
        /// Returned unchanged; the encoder writes a string as its UTF-8 bytes, which is the form
        /// UnboxString reads back.
        /// </summary>
        public static object Box(string x) {
            return x;
        }

        public static void Unbox_int(out int x, IDecoded o) {
            x = o.UnboxInt();
        }

        public static void Unbox_long(out long x, IDecoded o) {
            x = o.UnboxLong();
        }

        public static void Unbox_float(out float x, IDecoded o) {
            x = o.UnboxFloat();
        }

        public static object Box(float x) {
            return x;
        }

        /// <summary>
        /// Same result as Box(float) under a distinct name, used where the element type is spelled
        /// out, as in Box_SerializedVector3.
        /// </summary>
        public static object Box_float(float x) {
            return x;
        }

        /// <summary>
        /// Reads a three-element array by position, so [1.5, 0, -2] gives x=1.5, y=0, z=-2. Fewer
        /// than three elements throws IndexOutOfRangeException, and extra elements are ignored.
        /// </summary>
        public static void Unbox_PlayerPosition(out PlayerPosition x, IDecoded o) {
            x = new PlayerPosition();
            var arr = o.UnboxArray();
            Unbox_float(out x.x, arr[0]);
            Unbox_float(out x.y, arr[1]);
            Unbox_float(out x.z, arr[2]);
        }

        public static void Unbox_SerializedVector3(out SerializedVector3 x, IDecoded o) {
            x = new SerializedVector3();
            var arr = o.UnboxArray();
            Unbox_float(out x.x, arr[0]);
            Unbox_float(out x.y, arr[1]);
            Unbox_float(out x.z, arr[2]);
        }

        /// <summary>
        /// Produces an object[] of three floats in x, y, z order, the same layout
        /// Unbox_SerializedVector3 reads; MsgPackEncoder writes it as a three-item array.
        /// </summary>
        public static object Box_SerializedVector3(SerializedVector3 x) {
            return new object[]{
                Box_float(x.x),
                Box_float(x.y),
                Box_float(x.z),
            };
        }

        /// <summary>
        /// Element order is x, y, z, w, so a wire array [0, 0, 0, 1] sets w=1; four elements are
        /// required.
        /// </summary>
        public static void Unbox_SerializedQuaternion(out SerializedQuaternion x, IDecoded o) {
            x = new SerializedQuaternion();
            var arr = o.UnboxArray();
            Unbox_float(out x.x, arr[0]);
            Unbox_float(out x.y, arr[1]);
            Unbox_float(out x.z, arr[2]);
            Unbox_float(out x.w, arr[3]);
        }

        /// <summary>
        /// Expects a nested array in the order position, rotation, scale, e.g.
        /// [[1,2,3],[0,0,0,1],[1,1,1]]. Each part is decoded by its own unboxer, so a short inner
        /// array fails there.
        /// </summary>
        public static void Unbox_SerializedTransform(out SerializedTransform x, IDecoded o) {
            x = new SerializedTransform();
            var arr = o.UnboxArray();
            Unbox_SerializedVector3(out x.position, arr[0]);
            Unbox_SerializedQuaternion(out x.rotation, arr[1]);
            Unbox_SerializedVector3(out x.scale, arr[2]);
        }

        /// <summary>
        /// Enum unboxers cast the decoded int directly. C# allows casting an int that has no named
        /// member, so an unknown number arrives as an unnamed enum value rather than an error.
        /// </summary>
        public static void Unbox_IdentificationFriendOrFoe(out IdentificationFriendOrFoe x, IDecoded o) {
            x = (IdentificationFriendOrFoe)o.UnboxInt();
        }

        public static void Unbox_BlowType(out BlowType x, IDecoded o) {
            x = (BlowType)o.UnboxInt();
        }

        public static void Unbox_EnchantCategory(out EnchantCategory x, IDecoded o) {
            x = (EnchantCategory)o.UnboxInt();
        }

        public static void Unbox_JankenSuperiority(out JankenSuperiority x, IDecoded o) {
            x = (JankenSuperiority)o.UnboxInt();
        }

        /// <summary>
        /// Enums are boxed as int because the encoder only matches exact primitive types and would
        /// throw NotEncodableException for a boxed enum.
        /// </summary>
        public static object Box_LogoutReason(LogoutReason x) {
            return (int)x;
        }

        public static void Unbox_PlayerSkillType(out PlayerSkillType x, IDecoded o) {
            x = (PlayerSkillType)o.UnboxInt();
        }

        public static object Box_PlayerSkillType(PlayerSkillType x) {
            return (int)x;
        }

        public static void Unbox_QuestDifficulty(out QuestDifficulty x, IDecoded o) {
            x = (QuestDifficulty)o.UnboxInt();
        }

        public static void Unbox_QuestBgmType(out QuestBgmType x, IDecoded o) {
            x = (QuestBgmType)o.UnboxInt();
        }

        public static void Unbox_SkillCancelReason(out SkillCancelReason x, IDecoded o) {
            x = (SkillCancelReason)o.UnboxInt();
        }

        public static object Box_SkillCancelReason(SkillCancelReason x) {
            return (int)x;
        }

        public static void Unbox_SkillHitShapeType(out SkillHitShapeType x, IDecoded o) {
            x = (SkillHitShapeType)o.UnboxInt();
        }

        public static void Unbox_SkillTrigger(out SkillTrigger x, IDecoded o) {
            x = (SkillTrigger)o.UnboxInt();
        }

        public static void Unbox_SkillCardRarity(out SkillCardRarity x, IDecoded o) {
            x = (SkillCardRarity)o.UnboxInt();
        }

        /// <summary>
        /// Goes through Unbox_int, so with MsgPackDecoded a value outside the int range throws
        /// OverflowException before the HitPoint is built.
        /// </summary>
        public static void Unbox_HitPoint(out HitPoint x, IDecoded o) {
            int v;
            Unbox_int(out v, o);
            x = new HitPoint(v);
        }

        public static void Unbox_Ap(out Ap x, IDecoded o) {
            int v;
            Unbox_int(out v, o);
            x = new Ap(v);
        }

        /// <summary>
        /// String-backed IDs are rebuilt from the decoded text with no checks, so an empty string
        /// produces an ID with an empty Value.
        /// </summary>
        public static void Unbox_EnchantInstanceID(out EnchantInstanceID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new EnchantInstanceID(s);
        }

        public static void Unbox_EnchantID(out EnchantID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new EnchantID(s);
        }

        public static void Unbox_IconID(out IconID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new IconID(s);
        }

        /// <summary>
        /// IDs are sent as their bare Value string, the inverse of Unbox_IconID.
        /// </summary>
        public static object Box_IconID(IconID x) {
            return Box(x.Value);
        }

        public static void Unbox_CharacterInstanceId(out CharacterInstanceId x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new CharacterInstanceId(s);
        }

        public static void Unbox_NormalAttackID(out NormalAttackID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new NormalAttackID(s);
        }

        public static object Box_NormalAttackID(NormalAttackID x) {
            return Box(x.Value);
        }

        public static void Unbox_PlayerID(out PlayerID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new PlayerID(s);
        }

        /// <summary>
        /// Overload for arrays: each element is decoded in order with the single-ID overload, and
        /// an empty wire array gives an empty PlayerID[].
        /// </summary>
        public static void Unbox_PlayerID(out PlayerID[] x, IDecoded o) {
            var arr = o.UnboxArray();
            x = new PlayerID[arr.Length];
            for (int i = 0; i < arr.Length; i++) {
                Unbox_PlayerID(out x[i], arr[i]);
            }
        }

        public static object Box_PlayerID(PlayerID x) {
            return Box(x.Value);
        }

        public static void Unbox_SkillCoolDownId(out SkillCoolDownId x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillCoolDownId(s);
        }

        public static void Unbox_QuestID(out QuestID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new QuestID(s);
        }

        public static void Unbox_SkillLaunchInstanceID(out SkillLaunchInstanceID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillLaunchInstanceID(s);
        }

        public static void Unbox_SkillInstanceID(out SkillInstanceID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillInstanceID(s);
        }

        public static object Box_SkillInstanceID(SkillInstanceID x) {
            return Box(x.Value);
        }

        public static void Unbox_SkillServiceInstanceID(out SkillServiceInstanceID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillServiceInstanceID(s);
        }

        public static void Unbox_SkillCooperativeId(out SkillCooperativeId x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillCooperativeId(s);
        }

        public static void Unbox_SkillID(out SkillID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillID(s);
        }

        /// <summary>
        /// Same element-by-element pattern as the PlayerID array overload.
        /// </summary>
        public static void Unbox_SkillID(out SkillID[] x, IDecoded o) {
            var arr = o.UnboxArray();
            x = new SkillID[arr.Length];
            for (int i = 0; i < arr.Length; i++) {
                Unbox_SkillID(out x[i], arr[i]);
            }
        }

        public static object Box_SkillID(SkillID x) {
            return Box(x.Value);
        }

        public static void Unbox_SkillTimelineID(out SkillTimelineID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkillTimelineID(s);
        }

        public static object Box_SkillTimelineID(SkillTimelineID x) {
            return Box(x.Value);
        }

        public static void Unbox_SkitID(out SkitID x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new SkitID(s);
        }

        public static void Unbox_BattleSkitId(out BattleSkitId x, IDecoded o) {
            string s;
            Unbox_string(out s, o);
            x = new BattleSkitId(s);
        }

        /// <summary>
        /// Read as a long so that millisecond counts beyond the int range fit.
        /// </summary>
        public static void Unbox_Milliseconds(out Milliseconds x, IDecoded o) {
            long v;
            Unbox_long(out v, o);
            x = new Milliseconds(v);
        }

        /// <summary>
        /// Sends only the inner Value; on the decoding side, Unbox_Degree reads it back through
        /// Unbox_float.
        /// </summary>
        public static object Box_Degree(Degree x) {
            return Box(x.Value);
        }

        public static void Unbox_Degree(out Degree x, IDecoded o) {
            float v;
            Unbox_float(out v, o);
            x = new Degree(v);
        }
    }
}
