// Stand-in for the Farseer Physics Engine (outside code): a small working 2D simulation written
// from GamePage's calls. Circles and edges, forces and damping, collisions that bounce and slide,
// handlers called when two fixtures start and stop touching, and bodies that fall asleep once still.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics
{
    [Flags]
    public enum DebugViewFlags
    {
        Shape = 1,
        DebugPanel = 2,
        PerformanceGraph = 4,
        Joint = 8,
        ContactPoints = 16,
        ContactNormals = 32,
        Controllers = 64,
        CenterOfMass = 128,
        AABB = 256
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    // Two fixtures that touch; a handler that refuses it lets them pass through
    public class Contact
    {
        internal Fixture fixtureA;
        internal Fixture fixtureB;
        internal bool enabled;
    }
}

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    [Flags]
    public enum Category
    {
        All = int.MaxValue
    }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    public class World
    {
        private const float sleepSpeed = 0.05f; // metres a second
        private const float sleepTime = 0.5f;   // seconds below sleepSpeed
        private const float maxMove = 0.02f;    // metres a body moves in one sub-step

        private Vector2 gravity;
        internal List<Body> bodies = new List<Body>();
        internal List<Contact> contacts = new List<Contact>();

        public World(Vector2 gravity)
        {
            this.gravity = gravity;
        }

        public void Clear()
        {
            bodies.Clear();
            contacts.Clear();
        }

        public void Step(float dt)
        {
            float fastest = 0;
            foreach (Body body in bodies)
            {
                float mass = body.Mass;
                if (body.Awake && mass > 0)
                {
                    body.velocity += (gravity + body.force * (1 / mass)) * dt;
                    body.velocity *= (float)Math.Exp(-body.LinearDamping * dt);
                    fastest = Math.Max(fastest, body.velocity.Length());
                }
                body.force = Vector2.Zero;
            }

            //small sub-steps, so that no body jumps over another
            int steps = Math.Max(1, (int)Math.Ceiling(fastest * dt / maxMove));
            for (int i = 0; i < steps; i++)
            {
                foreach (Body body in bodies)
                {
                    if (body.Awake)
                    {
                        body.Position += body.velocity * (dt / steps);
                    }
                }
                Collide();
            }

            foreach (Body body in bodies.Where(b => b.Awake))
            {
                body.stillTime = body.velocity.Length() < sleepSpeed ? body.stillTime + dt : 0;
                if (body.stillTime >= sleepTime)
                {
                    body.Awake = false;
                    body.velocity = Vector2.Zero;
                }
            }
        }

        private void Collide()
        {
            List<Fixture> fixtures = bodies.SelectMany(b => b.FixtureList).ToList();
            for (int i = 0; i < fixtures.Count; i++)
            {
                for (int j = i + 1; j < fixtures.Count; j++)
                {
                    Fixture a = fixtures[i];
                    Fixture b = fixtures[j];
                    //resting bodies keep their contacts as they are
                    if (a.Body == b.Body || (!a.Body.Awake && !b.Body.Awake) || (a.isEdge && b.isEdge))
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth = Overlap(a, b, out normal);
                    Contact contact = contacts.Find(c => c.fixtureA == a && c.fixtureB == b);
                    if (depth > 0)
                    {
                        if (contact == null)
                        {
                            contact = new Contact { fixtureA = a, fixtureB = b };
                            contacts.Add(contact);
                            contact.enabled = Begin(a, b, contact) & Begin(b, a, contact);
                        }
                        if (contact.enabled)
                        {
                            Resolve(a, b, normal, depth);
                        }
                    }
                    else if (contact != null)
                    {
                        contacts.Remove(contact);
                        Separate(a, b);
                        Separate(b, a);
                    }
                }
            }
        }

        // How far the two overlap, and the direction from a to b
        private static float Overlap(Fixture a, Fixture b, out Vector2 normal)
        {
            Vector2 between;
            float reach;
            if (a.isEdge || b.isEdge)
            {
                Fixture edge = a.isEdge ? a : b;
                Fixture circle = a.isEdge ? b : a;
                Vector2 start = edge.Body.Position + edge.start;
                Vector2 along = edge.end - edge.start;
                float t = Math.Clamp(Vector2.Dot(circle.Body.Position - start, along) / Vector2.Dot(along, along), 0, 1);
                between = circle.Body.Position - (start + along * t);
                if (circle == a)
                {
                    between = between * -1;
                }
                reach = circle.radius;
            }
            else
            {
                between = b.Body.Position - a.Body.Position;
                reach = a.radius + b.radius;
            }
            float distance = between.Length();
            normal = distance > 0 ? between * (1 / distance) : new Vector2(0, 1);
            return reach - distance;
        }

        private static void Resolve(Fixture a, Fixture b, Vector2 normal, float depth)
        {
            Body bodyA = a.Body;
            Body bodyB = b.Body;

            //a contact with a moving body wakes a resting one
            if (!bodyA.Awake && bodyB.velocity.Length() > sleepSpeed)
            {
                bodyA.Wake();
            }
            if (!bodyB.Awake && bodyA.velocity.Length() > sleepSpeed)
            {
                bodyB.Wake();
            }

            float inverseA = bodyA.InverseMass;
            float inverseB = bodyB.InverseMass;
            float inverse = inverseA + inverseB;
            if (inverse == 0)
            {
                return;
            }

            Vector2 relative = bodyB.velocity - bodyA.velocity;
            float closing = Vector2.Dot(relative, normal);
            if (closing < 0)
            {
                //bounce along the normal, friction slows the slide across it, at most to a stop
                float impulse = -(1 + Math.Max(a.Restitution, b.Restitution)) * closing / inverse;
                Vector2 change = normal * impulse;
                Vector2 slide = relative - normal * closing;
                float sliding = slide.Length();
                if (sliding > 0)
                {
                    float friction = (float)Math.Sqrt(a.Friction * b.Friction);
                    change -= slide * (Math.Min(friction * impulse, sliding / inverse) / sliding);
                }
                bodyA.velocity -= change * inverseA;
                bodyB.velocity += change * inverseB;
            }

            //push the two apart
            Vector2 push = normal * (depth / inverse);
            bodyA.Position -= push * inverseA;
            bodyB.Position += push * inverseB;
        }

        // The fixture's own handlers and its body's, each with (its fixture, the other, the contact)
        private static bool Begin(Fixture fixture, Fixture other, Contact contact)
        {
            bool collide = true;
            foreach (Delegate handlers in new Delegate[] { fixture.OnCollision, fixture.Body.OnCollision })
            {
                foreach (OnCollisionEventHandler handler in handlers?.GetInvocationList() ?? new Delegate[0])
                {
                    collide &= handler(fixture, other, contact);
                }
            }
            return collide;
        }

        private static void Separate(Fixture fixture, Fixture other)
        {
            fixture.OnSeparation?.Invoke(fixture, other);
            fixture.Body.OnSeparation?.Invoke(fixture, other);
        }
    }

    public class Body
    {
        private BodyType bodyType = BodyType.Static;
        internal World world;
        internal Vector2 velocity;
        internal Vector2 force;
        internal float stillTime;

        public Vector2 Position { get; set; }
        public float LinearDamping { get; set; }
        /// <summary>
        /// Rotation and FixedRotation are only stored in this stub; bodies never turn and contacts
        /// apply no angular impulse, unlike Farseer, which integrates angular velocity.
        /// </summary>
        public float Rotation { get; set; }
        public bool FixedRotation { get; set; }
        public object UserData { get; set; }
        /// <summary>
        /// CollidesWith is never read here, so every pair of fixtures is tested, whereas Farseer
        /// skips pairs whose categories and masks do not match.
        /// </summary>
        public Category CollidesWith { get; set; }
        public OnCollisionEventHandler OnCollision;
        public OnSeparationEventHandler OnSeparation;
        public List<Fixture> FixtureList { get; private set; } = new List<Fixture>();

        // Moving; false once it has rested, and for a static body
        public bool Awake { get; internal set; }

        internal Body(World world)
        {
            this.world = world;
            world.bodies.Add(this);
        }

        public BodyType BodyType
        {
            get { return bodyType; }
            set
            {
                bodyType = value;
                if (value == BodyType.Static)
                {
                    velocity = Vector2.Zero;
                    Awake = false;
                }
            }
        }

        public bool IsStatic
        {
            get { return bodyType == BodyType.Static; }
            set { BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        }

        internal float Mass
        {
            get { return FixtureList.Sum(f => f.density * (float)Math.PI * f.radius * f.radius); }
        }

        internal float InverseMass
        {
            get { return Awake ? 1 / Mass : 0; }
        }

        public void ApplyForce(Vector2 force)
        {
            this.force += force;
            Wake();
        }

        internal void Wake()
        {
            Awake = bodyType == BodyType.Dynamic;
            stillTime = 0;
        }
    }

    public class Fixture
    {
        internal float radius;
        internal float density;
        internal bool isEdge;
        internal Vector2 start; // an edge's ends, relative to its body's position
        internal Vector2 end;

        public Body Body { get; private set; }
        public float Restitution { get; set; }
        public float Friction { get; set; }
        /// <summary>
        /// Like the body's, this mask is ignored by the stub's collision pass, unlike Farseer,
        /// which filters contacts by it.
        /// </summary>
        public Category CollidesWith { get; set; }
        public OnCollisionEventHandler OnCollision;
        public OnSeparationEventHandler OnSeparation;

        internal Fixture(Body body)
        {
            Body = body;
            body.FixtureList.Add(this);
        }

        // The fixture leaves its body and the simulation
        public void Dispose()
        {
            Body.FixtureList.Remove(this);
            Body.world.contacts.RemoveAll(c => c.fixtureA == this || c.fixtureB == this);
        }
    }
}

namespace FarseerPhysics.Factories
{
    using FarseerPhysics.Dynamics;

    public static class BodyFactory
    {
        public static Body CreateBody(World world)
        {
            return new Body(world);
        }
    }

    public static class FixtureFactory
    {
        public static Fixture AttachCircle(float radius, float density, Body body)
        {
            return new Fixture(body) { radius = radius, density = density };
        }

        public static Fixture AttachEdge(Vector2 start, Vector2 end, Body body)
        {
            return new Fixture(body) { isEdge = true, start = start, end = end };
        }
    }
}

namespace FarseerPhysics.SamplesFramework
{
    // 100 display pixels to one simulation metre
    public static class ConvertUnits
    {
        private const float displayUnitsPerSimUnit = 100f;

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / displayUnitsPerSimUnit;
        }

        public static float ToSimUnits(double displayUnits)
        {
            return (float)(displayUnits / displayUnitsPerSimUnit);
        }

        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return Vector2.Divide(displayUnits, displayUnitsPerSimUnit);
        }

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * displayUnitsPerSimUnit;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * displayUnitsPerSimUnit;
        }
    }
}

namespace FarseerPhysics.DebugViews
{
    using FarseerPhysics.Dynamics;

    // A debug renderer: a plain stand-in that draws nothing
    public class DebugViewXNA
    {
        public Color TextColor { get; set; }
        public Color SleepingShapeColor { get; set; }

        /// <summary>
        /// Every method of this stub has an empty body and draws nothing, unlike Farseer's
        /// DebugViewXNA, which renders shapes, contacts and panels for the enabled flags.
        /// </summary>
        public DebugViewXNA(World world)
        {
        }

        public void AppendFlags(DebugViewFlags flags)
        {
        }

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
        }

        public void RenderDebugData(ref Matrix projection, ref Matrix view)
        {
        }
    }
}

// GamePage's usings name it; nothing in it is called
namespace FarseerPhysics.Collision.Shapes
{
}
