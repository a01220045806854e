// Stand-in for Unity's physics engine, the plainest that lets the scripts run: a body is a 1 x 1 x 1
// box of mass 1 that turns round its hinge or falls freely, and the floor is the plane y = 0.
// Contact forces are not simulated, so no joint breaks.
using System;
using N = System.Numerics;

namespace UnityEngine {
    public class Rigidbody : Component {
        const float maxAngularSpeed = 7;
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        Vector3 velocity;
        float angularSpeed;
        bool touching;

        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1;

        /// <summary>
        /// A hinged body turns round the pivot under the torque of its force and gravity; a free body
        /// falls under them, keeping the speed it had when let go. A body that reaches the floor rests
        /// on it, and OnCollisionEnter goes to its scripts when contact begins.
        /// </summary>
        internal void Step() {
            if (isKinematic) {
                return;
            }
            float deltaTime = Time.deltaTime;
            ConstantForce push = constantForce;
            Vector3 force = gravity * mass + (push ? transform.rotation * push.relativeForce : Vector3.zero);
            HingeJoint hinge = hingeJoint;
            if (hinge) {
                hinge.pivot ??= transform.position + transform.rotation * hinge.anchor;
                N.Vector3 arm = (transform.position - hinge.pivot.Value).Numerics;
                Vector3 axis = transform.rotation * new Vector3(1, 0, 0);
                float torque = N.Vector3.Dot(N.Vector3.Cross(arm, force.Numerics), axis.Numerics);
                angularSpeed += torque / (mass * (1 / 6f + arm.LengthSquared())) * deltaTime;
                angularSpeed = Math.Clamp(angularSpeed, -maxAngularSpeed, maxAngularSpeed);
                Quaternion turn = Quaternion.AngleAxis(angularSpeed * deltaTime * 180 / MathF.PI, axis);
                Vector3 turnedArm = turn * new Vector3(arm);
                transform.position = hinge.pivot.Value + turnedArm;
                transform.rotation = turn * transform.rotation;
                velocity = new Vector3(N.Vector3.Cross(axis.Numerics * angularSpeed, turnedArm.Numerics));
            } else {
                velocity += force * (deltaTime / mass);
                transform.position += velocity * deltaTime;
            }

            Quaternion rotation = transform.rotation;
            float halfHeight = 0.5f * (Math.Abs((rotation * new Vector3(1, 0, 0)).y) + Math.Abs((rotation * Vector3.up).y) + Math.Abs((rotation * new Vector3(0, 0, 1)).y));
            bool touchingNow = transform.position.y <= halfHeight;
            if (touchingNow) {
                Vector3 position = transform.position;
                position.y = halfHeight;
                transform.position = position;
                velocity = Vector3.zero;
                angularSpeed = 0;
                if (!touching) {
                    Engine.SendToAll(gameObject, "OnCollisionEnter", new Collision());
                }
            }
            touching = touchingNow;
        }
    }

    /// <summary>
    /// Turns the body round its local x. The pivot stays fixed in the world where the anchor was at
    /// the first physics step after the joint was added.
    /// </summary>
    public class HingeJoint : Component {
        internal Vector3? pivot;

        public Vector3 anchor { get; set; }
    }

    /// <summary>A force in the body's own frame, turned with it.</summary>
    public class ConstantForce : Component {
        public Vector3 relativeForce { get; set; }
    }

    /// <summary>Holds: contact forces are not simulated, so it never breaks.</summary>
    public class SpringJoint : Component {
        public Vector3 anchor { get; set; }
        public float spring { get; set; }
        public float damper { get; set; }
        public float maxDistance { get; set; }
        public float breakForce { get; set; }
    }

    public class Collision {
    }

    public struct RaycastHit {
    }

    public static class Physics {
        /// <summary>Casts a ray against the floor, the only collider.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            direction.Normalize();
            float distance = origin.y / -direction.y;
            return origin.y >= 0 && distance >= 0 && distance <= maxDistance;
        }
    }
}
