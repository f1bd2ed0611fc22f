/*
 * Runs a fixed pool of particles. Create copies a ParticleParameters set and sizes the pool.
 * UpdateEmission is called with the current time: it ages live slots and fills free ones through
 * CreateParticle. Render copies live slots into a FrameRenderer, one quad slot per particle slot.
 * A slot is free while its Age is -1 or lower; CreateParticle sets Age to 0 and UpdateParticle
 * sets it back to -1 when Lifetime runs out, so no particles are allocated after Create. Colour,
 * alpha and size rates are fixed at creation as (end - start) / Lifetime and then stepped by
 * elapsed time.
 */
using System;

namespace Common
{
    public class ParticleSystem
    {
        public const float MinLifetime = 0.001f;
        public const float MaxLifetime = 10000.0f;
        public const float MinSize = 0.0001f;
        public const float MaxSpeed = 10000.0f;
        public const float MinSpeed = 0.001f;
        public const float MaxSize = 10000.0f;
        public const int ModeZero = 0;
        public const int ModeOne = 1;
        public const int ModeTwo = 2;
        public const float NoTime = -1.0f;
        /// <summary>
        /// Pool size set by Create. CreateQuadList can lower it to 32767, and every loop over
        /// particles uses this value as its bound rather than particles.Length.
        /// </summary>
        private int maxParticles = 0;
        /// <summary>
        /// A private copy made in Create. CreateParticle, RefreshRandomizers and UpdateEmission
        /// also write back into it: LifetimeResult, the Use flags and OscillationPhases.
        /// </summary>
        private ParticleSystem.ParticleParameters parameters = null;
        private ParticleSystem.Particle[] particles = null;
        private bool created = false;
        /// <summary>
        /// When true, UpdateEmission carries the whole due count in emitRemainder and emits
        /// nothing.
        /// </summary>
        private bool emissionSuspended = false;
        /// <summary>
        /// Recounted only by the non-burst pass for EmitMode 1 or 2 in UpdateEmission, and zeroed
        /// by E and Reset; other paths leave it as it was.
        /// </summary>
        private uint liveCount = 0;
        /// <summary>
        /// lastUpdateTime is the base for UpdateEmission's elapsed time, lastEmitTime enforces
        /// MinimumEmitInterval, and emitRemainder carries the part of a particle not yet emitted.
        /// </summary>
        private float lastUpdateTime = 0.0f;
        private float lastEmitTime = 0.0f;
        private float emitRemainder = 0.0f;
        /// <summary>
        /// Amounts added through FloatCompare.A to each new particle's lifetime, colour, alpha,
        /// size and speed; Reset zeroes them.
        /// </summary>
        private float lifetimeJitter = 0.0f;
        private float[] colourJitter = new float[3];
        private float alphaJitter = 0.0f;
        private float sizeJitter = 0.0f;
        /// <summary>
        /// Source position at the last emission pass. CreateParticle places a new particle along
        /// the path from here to SourcePosition, then moves this up to SourcePosition.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 lastSourcePosition = Microsoft.Xna.Framework.Vector3.Zero;
        private float speedJitter = 0.0f;
        /// <summary>
        /// Scratch vectors for UpdateParticle's attractor pull, overwritten on each call.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 attractorPosition = Microsoft.Xna.Framework.Vector3.Zero;
        private Microsoft.Xna.Framework.Vector3 attractorDirection = Microsoft.Xna.Framework.Vector3.Zero;
        /// <summary>
        /// Caps the Log.e calls for missing spread points at three; Reset does not clear it.
        /// </summary>
        private int spreadWarningCount = 0;
        private GameContext context = null;
        /// <summary>
        /// Made by CreateQuadList with maxParticles slots; DrawParticles writes slot i from
        /// particles[i].
        /// </summary>
        private App.Pictures.FrameRenderer quadList = null;

        public bool IsCreated()
        {
            return created;
        }
        
        public ParticleSystem.ParticleParameters GetParameters()
        {
            return parameters;
        }

        /// <summary>
        /// This is the position taken at the last emission pass, so it lags SourcePosition until
        /// the next pass.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 GetOrigin()
        {
            return lastSourcePosition;
        }

        /// <summary>
        /// Can be below the count given to Create once CreateQuadList has lowered it.
        /// </summary>
        public int GetCapacity()
        {
            return maxParticles;
        }
        
        /// <summary>
        /// Returns the pool array itself, so a caller's writes change the live particles. The array
        /// is null before Create and after Release.
        /// </summary>
        public ParticleSystem.Particle[] GetParticles(bool allowNull = false)
        {
            Log.B(allowNull || particles != null, "");
            return particles;
        }

        /// <summary>
        /// Builds one particle from the shared parameters and returns it by value; UpdateEmission
        /// stores it in a free slot. When a precondition fails it returns default(Particle), whose
        /// Age and Lifetime are both 0.
        /// </summary>
        public ParticleSystem.Particle CreateParticle(float elapsed)
        {
            if (!created || particles == null)
            {
                Log.e("Bad Parent");
                return default(Particle);
            }
            // Every spread mode divides by SpreadScale, so a zero or negative scale is refused
            // before any work.
            if (parameters.SpreadScale <= 0.0f)
            {
                Log.e("Parent spread factor <= 0");
                return default(Particle);
            }
            // elapsed divides the source movement further down, so it must be positive.
            if (elapsed <= 0.0f)
            {
                Log.e("time counter<= 0");
                return default(Particle);
            }
            Particle particle = default(Particle);
            particle.Age = 0.0f;
            // Written back into the shared parameters on every call, so LifetimeResult holds the
            // base lifetime of the last particle made.
            parameters.LifetimeResult = FloatCompare.A(parameters.LifetimeBase, parameters.LifetimeRandom, false);
            particle.Lifetime = parameters.LifetimeResult + FloatCompare.A(lifetimeJitter, false);
            FloatCompare.a(ref particle.Lifetime, 0.001f, 10000.0f);
            // Keeps Lifetime positive, because ColourDelta, AlphaRate and SizeRate below all
            // divide by it.
            if (particle.Lifetime <= 0.0f)
            {
                particle.Lifetime = 0.01f;
            }
            // The Use flags come from RefreshRandomizers, and when one is off its vector is zero.
            // With velocity off, the starting velocity is zero whatever SpeedBase is.
            if (parameters.UseAccelerationRandom)
            {
                particle.Acceleration = Interpolation.a(ref parameters.AccelerationRandomizer);
            }
            else
            {
                particle.Acceleration = Microsoft.Xna.Framework.Vector3.Zero;
            }
            if (parameters.UseVelocityRandom)
            {
                particle.InitialSpeed = Interpolation.a(ref parameters.VelocityRandomizer);
            }
            else
            {
                particle.InitialSpeed = Microsoft.Xna.Framework.Vector3.Zero;
            }
            if (parameters.UseRotationRandom)
            {
                particle.RotationSpeed = Interpolation.a(ref parameters.RotationRandomizer);
            }
            else
            {
                particle.RotationSpeed = Microsoft.Xna.Framework.Vector3.Zero;
            }
            if (parameters.UseAngularRandom)
            {
                particle.AngularSpeed = Interpolation.a(ref parameters.AngularRandomizer);
            }
            else
            {
                particle.AngularSpeed = Microsoft.Xna.Framework.Vector3.Zero;
            }
            if (parameters.UseScaleRandom)
            {
                particle.ScaleSpeed = Interpolation.a(ref parameters.ScaleRandomizer);
            }
            else
            {
                particle.ScaleSpeed = Microsoft.Xna.Framework.Vector3.Zero;
            }
            // Each start channel 0 to 2 is either StartColourMin's value or, with a range,
            // FloatCompare.A called with the smaller of the two bounds first, whichever of Min and
            // Max holds it.
            for (int i = 0; i < 3; i++)
            {
                float start;
                if (!parameters.UseStartColourRange)
                {
                    start = parameters.StartColourMin.A(i);
                }
                else if (parameters.StartColourMin.A(i) < parameters.StartColourMax.A(i))
                {
                    start = FloatCompare.A(parameters.StartColourMin.A(i), parameters.StartColourMax.A(i), false);
                }
                else
                {
                    start = FloatCompare.A(parameters.StartColourMax.A(i), parameters.StartColourMin.A(i), false);
                }
                particle.Colour.SetChannel(i, start + FloatCompare.A(colourJitter[i], false));
            }
            // Starts at 1 here; UpdateParticle and DrawParticles replace bvy from AlphaValue or
            // AgeInPhase.
            particle.Colour.bvy = 1.0f;
            particle.RenderColour.a();
            // Clamping before the end-colour loop makes ColourDelta count from the clamped start.
            particle.Colour.Clamp();
            for (int i = 0; i < 3; i++)
            {
                float end;
                if (!parameters.UseEndColourRange)
                {
                    end = parameters.EndColourMin.A(i);
                }
                else if (parameters.EndColourMin.A(i) < parameters.EndColourMax.A(i))
                {
                    end = FloatCompare.A(parameters.EndColourMin.A(i), parameters.EndColourMax.A(i), false);
                }
                else
                {
                    end = FloatCompare.A(parameters.EndColourMax.A(i), parameters.EndColourMin.A(i), false);
                }
                // The rate brings each channel to its end value exactly at Lifetime. For example,
                // start 1, end 0.2 and Lifetime 0.5 give -1.6, and 0.5 time units of
                // UpdateParticle steps then add -0.8.
                particle.ColourDelta.SetChannel(i, (end - particle.Colour.Channel(i)) / particle.Lifetime);
            }
            particle.AlphaValue = parameters.AlphaStart + FloatCompare.A(alphaJitter, false);
            FloatCompare.a(ref particle.AlphaValue, 0.0f, 1.0f);
            // Like ColourDelta, AlphaRate and SizeRate spread the change from the value after
            // FloatCompare.a to the end value over Lifetime.
            particle.AlphaRate = (parameters.AlphaEnd - particle.AlphaValue) / particle.Lifetime;
            particle.Size = parameters.SizeStart + FloatCompare.A(sizeJitter, false);
            FloatCompare.a(ref particle.Size, MinSize, 10000.0f);
            particle.SizeRate = (parameters.SizeEnd - particle.Size) / particle.Lifetime;

            Microsoft.Xna.Framework.Vector3 step;
            // step is the source's movement per unit of time since the last emission, and the
            // particle sits step times FloatCompare.A(elapsed) along it. For example, last X 0,
            // source X 2 and elapsed 0.1 give step 20, and a value of 0.05 puts X at 1; a value
            // equal to elapsed lands on SourcePosition.
            step.X = (parameters.SourcePosition.X - lastSourcePosition.X) / elapsed;
            step.Y = (parameters.SourcePosition.Y - lastSourcePosition.Y) / elapsed;
            step.Z = (parameters.SourcePosition.Z - lastSourcePosition.Z) / elapsed;
            particle.Position.X = lastSourcePosition.X + step.X * FloatCompare.A(elapsed, false);
            particle.Position.Y = lastSourcePosition.Y + step.Y * FloatCompare.A(elapsed, false);
            particle.Position.Z = lastSourcePosition.Z + step.Z * FloatCompare.A(elapsed, false);

            // SpreadMode picks the offset from that point, and every term is divided by
            // SpreadScale. Mode 0 takes a separate FloatCompare.A(SpreadMin, SpreadMax) for each
            // of the three axes.
            if (parameters.SpreadMode == 0)
            {
                particle.Position.X += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
                particle.Position.Y += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
                particle.Position.Z += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
            }
            else if (parameters.SpreadMode == 1 || parameters.SpreadMode == 2)
            {
                // Modes 1 and 2 offset in the X-Y plane only. An offset of (cos a, sin a) times r
                // has length r, so mode 2 puts particles on a ring of radius (SpreadMax -
                // SpreadMin) / SpreadScale; with -5..5 at scale 1 that radius is 10. Mode 1 first
                // passes r through FloatCompare.A.
                float radius = (parameters.SpreadMax - parameters.SpreadMin) / parameters.SpreadScale;
                float angle = FloatCompare.A(Microsoft.Xna.Framework.MathHelper.TwoPi, false);
                if (parameters.SpreadMode == 1)
                {
                    radius = FloatCompare.A(radius, false);
                }
                particle.Position.X += (float)Math.Cos(angle) * radius;
                particle.Position.Y += (float)Math.Sin(angle) * radius;
            }
            else if (parameters.SpreadMode == 3)
            {
                // A RandomBelow result of 0 or 1 fixes X at SpreadMin or SpreadMax, 2 fixes Y at
                // SpreadMin, and any other result fixes Y at SpreadMax; the remaining coordinate
                // comes from FloatCompare.A. Together these give the four sides of a square.
                int side = Tutorials.Utility.RandomBelow(4);
                if (side == 0)
                {
                    particle.Position.X += parameters.SpreadMin / parameters.SpreadScale;
                    particle.Position.Y += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
                }
                else if (side == 1)
                {
                    particle.Position.X += parameters.SpreadMax / parameters.SpreadScale;
                    particle.Position.Y += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
                }
                else if (side == 2)
                {
                    particle.Position.X += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
                    particle.Position.Y += parameters.SpreadMin / parameters.SpreadScale;
                }
                else
                {
                    particle.Position.X += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, false) / parameters.SpreadScale;
                    particle.Position.Y += parameters.SpreadMax / parameters.SpreadScale;
                }
            }
            else if (parameters.SpreadMode == 4)
            {
                // Modes 4 to 7 offset only X, only Y, X and Z, or Y and Z, each passing true as
                // FloatCompare.A's third argument; mode values not handled here add no offset.
                particle.Position.X += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, true) / parameters.SpreadScale;
            }
            else if (parameters.SpreadMode == 5)
            {
                particle.Position.Y += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, true) / parameters.SpreadScale;
            }
            else if (parameters.SpreadMode == 6)
            {
                particle.Position.X += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, true) / parameters.SpreadScale;
                particle.Position.Z += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, true) / parameters.SpreadScale;
            }
            else if (parameters.SpreadMode == 7)
            {
                particle.Position.Y += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, true) / parameters.SpreadScale;
                particle.Position.Z += FloatCompare.A(parameters.SpreadMin, parameters.SpreadMax, true) / parameters.SpreadScale;
            }
            else if (parameters.SpreadMode == 8)
            {
                // Maps a stored point into SpreadMin..SpreadMax using the bounds from
                // SetSpreadPoints; it needs more than one point and a positive width and height,
                // since both divide. For example, X 15 with SpreadMinX 10 and SpreadWidth 20 gives
                // u 0.25, and with SpreadMin -5 and SpreadMax 5 the offset is 0.25 * 10 - 5 = -2.5
                // before SpreadScale.
                if (parameters.SpreadPoints != null && parameters.SpreadPoints.Length > 1 && parameters.SpreadWidth > 0 && parameters.SpreadHeight > 0)
                {
                    int index = Tutorials.Utility.RandomBelow(parameters.SpreadPoints.Length);
                    float u = parameters.SpreadPoints[index].X - parameters.SpreadMinX;
                    u /= parameters.SpreadWidth;
                    float v = parameters.SpreadPoints[index].Y - parameters.SpreadMinY;
                    v /= parameters.SpreadHeight;
                    float range = parameters.SpreadMax - parameters.SpreadMin;
                    particle.Position.X += (u * range + parameters.SpreadMin) / parameters.SpreadScale;
                    particle.Position.Y += (v * range + parameters.SpreadMin) / parameters.SpreadScale;
                }
                else if (spreadWarningCount < 3)
                {
                    Log.e("No spread entries");
                    spreadWarningCount++;
                }
            }
            // Advancing this here means any further particle made in the same UpdateEmission pass
            // sees a zero step and starts from SourcePosition itself.
            lastSourcePosition.X = parameters.SourcePosition.X;
            lastSourcePosition.Y = parameters.SourcePosition.Y;
            lastSourcePosition.Z = parameters.SourcePosition.Z;

            // The direction is built around the X axis. Elevation is FloatCompare.A(SpreadAngle)
            // converted from degrees by pi/180, so an angle of 0 leaves only X, and azimuth turns
            // the rest about X. Each axis is then scaled by the matching InitialSpeed component.
            float azimuth = FloatCompare.A(Microsoft.Xna.Framework.MathHelper.TwoPi, false);
            float elevation = FloatCompare.A(parameters.SpreadAngle, false) * 0.017453292f;
            particle.Velocity.X = (float)(Math.Cos(elevation) * particle.InitialSpeed.X);
            particle.Velocity.Y = (float)(Math.Sin(elevation) * Math.Cos(azimuth) * particle.InitialSpeed.Y);
            particle.Velocity.Z = (float)(Math.Sin(elevation) * Math.Sin(azimuth) * particle.InitialSpeed.Z);
            // speed scales all three axes after FloatCompare.a with the MinSpeed and MaxSpeed
            // values.
            float speed = parameters.SpeedBase + FloatCompare.A(speedJitter, false);
            FloatCompare.a(ref speed, 0.001f, 10000.0f);
            particle.Velocity.X *= speed;
            particle.Velocity.Y *= speed;
            particle.Velocity.Z *= speed;
            // Each particle keeps its own strength; UpdateParticle uses it only when UseAttractor
            // is set.
            particle.AttractorStrength = FloatCompare.A(parameters.AttractorStrengthBase, parameters.AttractorStrengthRange, false);
            if (parameters.UseOscillation)
            {
                // Shifts the start position per axis by a wave of the shared phase: mode 1 sine, 2
                // cosine, 3 tangent, 4 sine squared, 5 minus sine squared, and 0 for any other
                // positive mode. Phases advance only in UpdateEmission, so particles made in the
                // same call share one offset.
                for (int axis = 0; axis < 3; axis++)
                {
                    sbyte mode = parameters.OscillationModes[axis];
                    if (mode > 0)
                    {
                        float offset = 0.0f;
                        switch (mode)
                        {
                            case 1:
                            case 4:
                            case 5:
                                offset = (float)Math.Sin(parameters.OscillationPhases[axis]);
                                if (mode >= 4)
                                {
                                    offset *= offset;
                                    if (mode == 5)
                                    {
                                        offset = -offset;
                                    }
                                }
                                break;
                            case 2:
                                offset = (float)Math.Cos(parameters.OscillationPhases[axis]);
                                break;
                            case 3:
                                offset = (float)Math.Tan(parameters.OscillationPhases[axis]);
                                break;
                        }
                        offset *= parameters.OscillationAmplitude.A(axis).BAl;
                        if (axis == 0)
                        {
                            particle.Position.X += offset;
                        }
                        else if (axis == 1)
                        {
                            particle.Position.Y += offset;
                        }
                        else
                        {
                            particle.Position.Z += offset;
                        }
                    }
                }
            }
            // With StartsVisible set, the particle starts in the AgeInPhase ramp that
            // UpdateParticle runs.
            particle.IsFadingIn = (Engine.BoolOneByte)parameters.StartsVisible;
            particle.AgeInPhase = 0.0f;
            return particle;
        }

        /// <summary>
        /// Advances one particle by delta and returns whether it is still alive. On expiry it sets
        /// Age to -1, which frees the slot for UpdateEmission.
        /// </summary>
        public bool UpdateParticle(ref ParticleSystem.Particle particle, float delta)
        {
            if (!created || particles == null)
            {
                Log.e("Bad Parent");
                return false;
            }
            particle.Age += delta;
            if (particle.Age >= particle.Lifetime)
            {
                particle.Age = -1.0f;
                return false;
            }
            // Position moves with the velocity from before this step and acceleration is applied
            // afterwards, so a change in acceleration shows in position one step later.
            particle.PreviousPosition.X = particle.Position.X;
            particle.PreviousPosition.Y = particle.Position.Y;
            particle.PreviousPosition.Z = particle.Position.Z;
            particle.Position.X += particle.Velocity.X * delta;
            particle.Position.Y += particle.Velocity.Y * delta;
            particle.Position.Z += particle.Velocity.Z * delta;
            particle.Velocity.X += particle.Acceleration.X * delta;
            particle.Velocity.Y += particle.Acceleration.Y * delta;
            particle.Velocity.Z += particle.Acceleration.Z * delta;
            if (parameters.UseAttractor)
            {
                // The pull points from the particle toward SourcePosition on the axes
                // AttractorAxes enables and is zero on the others. After Normalize, its size comes
                // only from AttractorStrength times delta.
                attractorPosition.X = parameters.SourcePosition.X;
                attractorPosition.Y = parameters.SourcePosition.Y;
                attractorPosition.Z = parameters.SourcePosition.Z;
                if (parameters.AttractorAxes.X)
                {
                    attractorDirection.X = attractorPosition.X - particle.Position.X;
                }
                else
                {
                    attractorDirection.X = 0.0f;
                }
                if (parameters.AttractorAxes.Y)
                {
                    attractorDirection.Y = attractorPosition.Y - particle.Position.Y;
                }
                else
                {
                    attractorDirection.Y = 0.0f;
                }
                if (parameters.AttractorAxes.Z)
                {
                    attractorDirection.Z = attractorPosition.Z - particle.Position.Z;
                }
                else
                {
                    attractorDirection.Z = 0.0f;
                }
                attractorDirection.Normalize();
                particle.Velocity.X += attractorDirection.X * particle.AttractorStrength * delta;
                particle.Velocity.Y += attractorDirection.Y * particle.AttractorStrength * delta;
                particle.Velocity.Z += attractorDirection.Z * particle.AttractorStrength * delta;
            }
            if (parameters.UseRotationRandom)
            {
                // CreateFromYawPitchRoll takes yaw, pitch and roll, so RotationSpeed X, Y and Z
                // turn about the Y, X and Z axes. Transform turns Position about the world origin,
                // not about the source.
                Microsoft.Xna.Framework.Matrix rotation = Microsoft.Xna.Framework.Matrix.CreateFromYawPitchRoll(particle.RotationSpeed.X * delta, particle.RotationSpeed.Y * delta, particle.RotationSpeed.Z * delta);
                particle.Position = Microsoft.Xna.Framework.Vector3.Transform(particle.Position, rotation);
            }
            if (parameters.UseAngularRandom)
            {
                // The same kind of matrix turns only the velocity, bending the path without moving
                // the particle in this step.
                Microsoft.Xna.Framework.Matrix turn = Microsoft.Xna.Framework.Matrix.CreateFromYawPitchRoll(particle.AngularSpeed.X * delta, particle.AngularSpeed.Y * delta, particle.AngularSpeed.Z * delta);
                particle.Velocity = Microsoft.Xna.Framework.Vector3.Transform(particle.Velocity, turn);
            }
            // Colour and size step by the rates set in CreateParticle; the final Clamp bounds the
            // colour, but Size is not bounded here.
            particle.Colour.R += particle.ColourDelta.R * delta;
            particle.Colour.G += particle.ColourDelta.G * delta;
            particle.Colour.bvx += particle.ColourDelta.bvx * delta;
            particle.Size += particle.SizeRate * delta;
            // While IsFadingIn is set, bvy follows AgeInPhase directly. Once AgeInPhase reaches
            // AlphaStart, the particle switches to AlphaRate, recomputed over the remaining life
            // so that AlphaEnd is reached at Lifetime. With AlphaStart 0.5 and steps of 0.1, bvy
            // reads 0.1 up to 0.5 before the switch.
            if ((bool)particle.IsFadingIn)
            {
                particle.AgeInPhase += delta;
                if (particle.AgeInPhase >= parameters.AlphaStart)
                {
                    particle.IsFadingIn = (Engine.BoolOneByte)false;
                    particle.AlphaValue = particle.AgeInPhase;
                    if (particle.Lifetime > particle.Age)
                    {
                        particle.AlphaRate = (parameters.AlphaEnd - particle.AlphaValue) / (particle.Lifetime - particle.Age);
                    }
                }
                particle.Colour.bvy = particle.AgeInPhase;
                particle.RenderColour.bvy = particle.AgeInPhase;
            }
            else
            {
                particle.AlphaValue += particle.AlphaRate * delta;
                particle.Colour.bvy = particle.AlphaValue;
                particle.RenderColour.bvy = particle.AlphaValue;
            }
            particle.Colour.Clamp();
            return true;
        }

        /// <summary>
        /// Stores the context and resets, which leaves the system uncreated and without a pool
        /// until Create.
        /// </summary>
        public ParticleSystem(GameContext context)
        {
            this.context = context;
            Reset();
        }

        /// <summary>
        /// Returns every field to its uncreated value with fresh default parameters. It leaves
        /// quadList and context alone; the quad list is released by Release or ReleaseQuadList.
        /// </summary>
        public void Reset()
        {
            particles = null;
            maxParticles = 0;
            parameters = new ParticleParameters();
            particles = null;
            created = false;
            emissionSuspended = false;
            liveCount = 0;
            lastUpdateTime = 0.0f;
            lastEmitTime = 0.0f;
            emitRemainder = 0.0f;
            lifetimeJitter = 0.0f;
            for (int i = 0; i < 3; i++)
            {
                colourJitter[i] = 0.0f;
            }
            alphaJitter = 0.0f;
            sizeJitter = 0.0f;
            lastSourcePosition = Microsoft.Xna.Framework.Vector3.Zero;
            speedJitter = 0.0f;
            attractorPosition = Microsoft.Xna.Framework.Vector3.Zero;
            attractorDirection = Microsoft.Xna.Framework.Vector3.Zero;
        }

        /// <summary>
        /// Builds the pool from a private copy of newParameters. maxCount must be positive, and an
        /// already created system is rebuilt only when recreate is true, which first releases it
        /// along with its quad list.
        /// </summary>
        public bool Create(int maxCount, ParticleParameters newParameters, bool recreate)
        {
            if (newParameters == null)
            {
                Log.e("No parms");
                return false;
            }
            if (maxCount <= 0)
            {
                Log.e("Bad num max particles [" + maxCount + "]");
                return false;
            }
            if (created && !recreate)
            {
                Log.e("System already created");
                return false;
            }
            if (created)
            {
                Release(true);
            }
            parameters = new ParticleParameters();
            parameters.CopyFrom(newParameters);
            maxParticles = maxCount;
            // Starting here gives the first particles a zero step in CreateParticle.
            lastSourcePosition = newParameters.SourcePosition;
            particles = new Particle[maxCount];
            created = true;

            // Order matters: AllocateParticles and RefreshRandomizers both return early unless
            // created is already true.
            AllocateParticles();
            // Replaces the five Use...Random flags on the copy, so values set by hand on
            // newParameters for those flags do not survive.
            RefreshRandomizers();
            // The quad list is made only when context.Qb exists and its Q() returns true; Render
            // checks the same condition.
            if (context.Qb != null && context.Qb.Q())
            {
                CreateQuadList();
            }
            return true;
        }

        /// <summary>
        /// Marks every slot free with Age -1 by storing a fresh Particle in each slot.
        /// </summary>
        public bool AllocateParticles()
        {
            if (!created || particles == null)
            {
                Log.h(null);
                return false;
            }
            for (int i = 0; i < maxParticles; i++)
            {

                particles[i] = new Particle()
                {
                    Age = -1.0f
                };
            }
            return true;
        }

        /// <summary>
        /// Sets each Use flag from Interpolation.A on its randomizer, and UseOscillation from
        /// whether any of the three OscillationModes is nonzero, negative values included. Call it
        /// again after changing those parameters on a created system.
        /// </summary>
        public void RefreshRandomizers()
        {
            if (!created)
            {
                return;
            }
            parameters.UseAccelerationRandom = Interpolation.A(ref parameters.AccelerationRandomizer);
            parameters.UseVelocityRandom = Interpolation.A(ref parameters.VelocityRandomizer);
            parameters.UseRotationRandom = Interpolation.A(ref parameters.RotationRandomizer);
            parameters.UseScaleRandom = Interpolation.A(ref parameters.ScaleRandomizer);
            parameters.UseAngularRandom = Interpolation.A(ref parameters.AngularRandomizer);

            if (parameters.OscillationModes[0] != 0 || parameters.OscillationModes[1] != 0 || parameters.OscillationModes[2] != 0)
            {
                parameters.UseOscillation = true;
                return;
            }
            parameters.UseOscillation = false;
        }

        /// <summary>
        /// Drops the pool and resets. With releaseQuads false, an existing quad list is dropped
        /// without calling quadList.C().
        /// </summary>
        public void Release(bool releaseQuads)
        {
            if (!created && particles != null)
            {
                Log.e("Particles exist, but not created");
            }
            particles = null;
            if (releaseQuads)
            {
                ReleaseQuadList();
            }
            else if (quadList != null)
            {
                Log.e("Quad list was not released.");
                quadList = null;
            }
            Reset();
        }

        /// <summary>
        /// Needs maxParticles from Create; an existing list is released before the new one is made.
        /// </summary>
        public bool CreateQuadList()
        {
            if (maxParticles <= 0)
            {
                Log.h(null);
                return false;
            }
            if (quadList != null)
            {
                Log.e("Quad list already exists.");
                ReleaseQuadList();
            }
            // The renderer takes the count as a short, whose largest value is 32767. maxParticles
            // is lowered to match, so loops stop there even when the pool array is larger.
            if (maxParticles > 32767)
            {
                Log.e("Too many particles. Reducing...");
                maxParticles = 32767;
            }
            quadList = new App.Pictures.FrameRenderer(context, App.Pictures.FrameRenderer.FrameStyle.BcW, (short)maxParticles, null);
            return true;
        }

        /// <summary>
        /// A second call does nothing, because quadList is null after the first.
        /// </summary>
        public void ReleaseQuadList()
        {
            if (quadList != null)
            {
                quadList.C();
                quadList = null;
            }
        }
        
        /// <summary>
        /// Called with the current time. A nonzero burst uses BurstRate as the base count,
        /// otherwise ContinuousRate. Returns -1 when not created, 0 when an EmitMode 1 or 2 update
        /// finds no particle alive, and 1 otherwise.
        /// </summary>
        public sbyte UpdateEmission(float time, sbyte burst)
        {
            if (!created || particles == null)
            {
                return -1;
            }
            // lastUpdateTime moves only in the update pass below or for EmitMode 0, so burst calls
            // in EmitMode 1 or 2 leave it where it was.
            float elapsed = time - lastUpdateTime;
            for (int i = 0; i < 3; i++)
            {
                // Each phase advances by its axis speed times elapsed and wraps by one TwoPi, so a
                // step larger than TwoPi leaves the phase outside 0..TwoPi.
                if (parameters.OscillationModes[i] > 0)
                {
                    parameters.OscillationPhases[i] += parameters.OscillationSpeed.A(i).BAl * elapsed;
                    if (parameters.OscillationPhases[i] > Microsoft.Xna.Framework.MathHelper.TwoPi)
                    {
                        parameters.OscillationPhases[i] -= Microsoft.Xna.Framework.MathHelper.TwoPi;
                    }
                    else if (parameters.OscillationPhases[i] < 0.0f)
                    {
                        parameters.OscillationPhases[i] += Microsoft.Xna.Framework.MathHelper.TwoPi;
                    }
                }
            }
            float count;
            if (burst != 0)
            {
                count = parameters.BurstRate;
            }
            else
            {
                count = parameters.ContinuousRate;
            }
            // Ages every live slot and recounts liveCount. Returning 0 when none are live means
            // EmitMode 2 emits nothing without a burst until something is alive.
            if (burst == 0 && (parameters.EmitMode == 1 || parameters.EmitMode == 2))
            {
                lastUpdateTime = time;
                liveCount = 0;
                for (int i = 0; i < maxParticles; i++)
                {
                    if (particles[i].Age > -1.0f && UpdateParticle(ref particles[i], elapsed))
                    {
                        liveCount++;
                    }
                }
                if (liveCount == 0u)
                {
                    return 0;
                }
            }
            else if (parameters.EmitMode == 0)
            {
                lastUpdateTime = time;
            }
            // Emission runs for burst 1 or for EmitMode 0 or 2, so EmitMode 1 emits only on
            // bursts. A burst value other than 0 or 1 changes the base count but does not trigger
            // emission by itself.
            if (burst == 1 || parameters.EmitMode == 0 || parameters.EmitMode == 2)
            {
                // lastEmitTime 0 counts as never emitted, so the first call passes this interval
                // check.
                if (lastEmitTime > 0.0f && time - lastEmitTime < parameters.MinimumEmitInterval)
                {
                    return 1;
                }
                lastEmitTime = time;
                // For example, ContinuousRate 0, EmissionRate 30, elapsed 0.05 and emitRemainder
                // 0.2 give 1.7, so one particle is emitted and 0.7 carries to the next call.
                count += parameters.EmissionRate * elapsed + emitRemainder;
                // The cap applies before truncation, so neither toEmit nor the carried count
                // exceeds the pool size.
                if (count > maxParticles)
                {
                    count = maxParticles;
                }
                uint toEmit = (uint)count;
                if (!emissionSuspended)
                {
                    emitRemainder = count - toEmit;
                }
                else
                {
                    emitRemainder = count;
                    toEmit = 0u;
                }
                if (toEmit < 1u)
                {
                    // Even with nothing to emit, the source position is taken, so a later emission
                    // interpolates only from here.
                    lastSourcePosition.X = parameters.SourcePosition.X;
                    lastSourcePosition.Y = parameters.SourcePosition.Y;
                    lastSourcePosition.Z = parameters.SourcePosition.Z;
                    return 1;
                }
                // Free slots are filled in index order. If fewer are free than toEmit, the rest
                // are dropped rather than carried in emitRemainder.
                for (int i = 0; i < maxParticles; i++)
                {
                    if (toEmit == 0u)
                    {
                        break;
                    }
                    if (particles[i].Age <= -1.0f)
                    {
                        particles[i] = CreateParticle(elapsed);
                        toEmit -= 1u;
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Bursts the foundation stars at a position; a size, when given, is the area they spread
        /// over. The system is created with the star settings on first use.
        /// </summary>
        public void A(ref Microsoft.Xna.Framework.Vector3 position, ref Microsoft.Xna.Framework.Vector3? size)
        {
            // The preset builds room for four bursts, 24 * 4 = 96 slots, with EmitMode 1. Later
            // non-burst updates only age these particles, and each call here emits 24 more into
            // free slots.
            if (!created)
            {
                ParticleParameters stars = new ParticleParameters();
                stars.BurstRate = 24;
                stars.EmitMode = 1;
                stars.LifetimeBase = 0.5f;
                stars.LifetimeRandom = 1.0f;
                stars.StartColourMin = Engine.Colour.YellowB;
                stars.EndColourMin = Engine.Colour.White;
                stars.AlphaStart = 1.0f;
                // Sizes and speeds in table units (a card is about 7 by 10).
                stars.SizeStart = 0.8f;
                stars.SizeEnd = 0.2f;
                stars.SpreadScale = 1.0f;
                stars.SpeedBase = 1.0f;
                // RefreshRandomizers inside Create overwrites this flag from VelocityRandomizer.
                stars.UseVelocityRandom = true;
                stars.VelocityRandomizer.X.Spread = 3.0f;
                stars.VelocityRandomizer.Y.Spread = 3.0f;
                stars.VelocityRandomizer.Z.Base = 2.0f;
                stars.VelocityRandomizer.Z.Spread = 2.0f;
                if (!Create(stars.BurstRate * 4, stars, false))
                {
                    return;
                }
            }
            // Half the larger side of size, or 0.05 without one. A size of 7 by 10 gives 5, so
            // with SpreadMode 0 and SpreadScale 1 each axis offset comes from FloatCompare.A(-5,
            // 5).
            float spread = size.HasValue ? Math.Max(size.Value.X, size.Value.Y) / 2.0f : 0.05f;
            parameters.SpreadMin = -spread;
            parameters.SpreadMax = spread;
            parameters.SourcePosition = position;
            // Setting this too gives a zero step, so the burst starts at position rather than
            // along a path from the previous burst.
            lastSourcePosition = position;
            // The burst spans the last frame: a first burst (no update has run on the new system)
            // or one in the same tick as the update would otherwise age or spawn nothing.
            lastUpdateTime = (float)context.TotalAppTime - Math.Max(context.FrameTime, 0.001f);
            UpdateEmission((float)context.TotalAppTime, 1);
        }

        /// <summary>
        /// Ends every live particle at once.
        /// </summary>
        public void E()
        {
            // Works on the pool without needing created and does not touch the quad list.
            if (particles == null)
            {
                return;
            }
            for (int i = 0; i < maxParticles; i++)
            {
                particles[i].Age = -1.0f;
            }
            liveCount = 0;
        }

        /// <summary>
        /// Returns false unless context.Qb passes its Q() check and the system is created. Qb state
        /// changed for drawing is put back afterwards: depth write only if it was switched, and the
        /// j() and V() steps undone by i() and t() only when they returned true.
        /// </summary>
        public bool Render()
        {
            if (context.Qb == null || !context.Qb.Q())
            {
                return false;
            }
            if (!created || particles == null)
            {
                return false;
            }
            bool restoreFirstState = false;
            bool restoreSecondState = false;
            if (!parameters.UseAlternateQuadOrder)
            {
                restoreFirstState = context.Qb.j();
            }
            restoreSecondState = context.Qb.V();
            bool previousDepthWrite = context.Qb.M();
            if (parameters.DepthWrite != previousDepthWrite)
            {
                context.Qb.C(parameters.DepthWrite);
            }
            // BlendType 0 to 5 each select a ContentLoader.BlendMode. Any other value makes no
            // blend call, so Qb keeps the mode it already had.
            switch (parameters.BlendType)
            {
                case 0:
                    context.Qb.a(ContentLoader.BlendMode.aZl);
                    break;
                case 1:
                    context.Qb.a(ContentLoader.BlendMode.aZY);
                    break;
                case 2:
                    context.Qb.a(ContentLoader.BlendMode.aZy);
                    break;
                case 3:
                    context.Qb.a(ContentLoader.BlendMode.aZo);
                    break;
                case 4:
                    context.Qb.a(ContentLoader.BlendMode.aZh);
                    break;
                case 5:
                    context.Qb.a(ContentLoader.BlendMode.aZZ);
                    break;
                default:
                    Log.e("Unsupported blend type: " + parameters.BlendType);
                    break;
            }

            context.Qb.d(false);
            DrawParticles();
            context.Qb.o();
            if (parameters.DepthWrite != previousDepthWrite)
            {
                context.Qb.C(previousDepthWrite);
            }
            context.Qb.L();
            if (!parameters.UseAlternateQuadOrder && restoreFirstState)
            {
                context.Qb.i();
            }
            if (restoreSecondState)
            {
                context.Qb.t();
            }
            return true;
        }

        /// <summary>
        /// Writes each live slot's quad, texture coordinates and colour into quadList, then calls
        /// quadList.b(). Free slots get no quad, but their bvy values are still rewritten.
        /// </summary>
        private void DrawParticles()
        {
            if (quadList == null)
            {
                Log.h(null);
                return;
            }

            // The texture is passed to quadList only when it differs from what quadList.a()
            // returns, including a switch to null.
            if (parameters.Texture != null)
            {
                if (quadList.a() != parameters.Texture)
                {
                    quadList.A(parameters.Texture);
                }
            }
            else if (quadList.a() != null)
            {
                quadList.A((App.Pictures.ManagedTexture)null);
            }
            // Every quad uses the whole texture, 0..1 on both axes.
            Engine.TexCoords texCoords = new Engine.TexCoords(0.0f, 0.0f, 1.0f, 1.0f);
            for (int i = 0; i < maxParticles; i++)
            {
                ref Particle particle = ref particles[i];
                float halfSize = particle.Size / 2.0f;
                // Taking bvy from the same source as UpdateParticle means a new particle shows
                // AlphaValue rather than the 1 set in CreateParticle.
                if ((bool)particle.IsFadingIn)
                {
                    particle.Colour.bvy = particle.AgeInPhase;
                    particle.RenderColour.bvy = particle.AgeInPhase;
                }
                else
                {
                    particle.Colour.bvy = particle.AlphaValue;
                    particle.RenderColour.bvy = particle.AlphaValue;
                }
                if (particle.Age > -1.0f)
                {
                    // For example, Size 0.8 at (1, 2, 0) gives halfSize 0.4. The alternate order
                    // passes (0.6, 1.6, 0) then (1.4, 2.4, 0), and the default passes (0.6, 2.4,
                    // 0) then (1.4, 1.6, 0), so only the order of the two Y values differs.
                    if (parameters.UseAlternateQuadOrder)
                    {
                        quadList.A(i, App.Pictures.ManagedTexture.VectorSlot.Origin, particle.Position.X - halfSize, particle.Position.Y - halfSize, particle.Position.Z, particle.Position.X + halfSize, particle.Position.Y + halfSize, particle.Position.Z);
                        quadList.A(i, ref texCoords);
                    }
                    else
                    {
                        quadList.A(i, App.Pictures.ManagedTexture.VectorSlot.Origin, particle.Position.X - halfSize, particle.Position.Y + halfSize, particle.Position.Z, particle.Position.X + halfSize, particle.Position.Y - halfSize, particle.Position.Z);
                        quadList.A(i, ref texCoords);
                    }
                    if (parameters.UseScaleRandom)
                    {
                        // ScaleSpeed times Age gives the transform for this age. Each of the four
                        // vectors quadList.a returns for slot i, when valid, is moved relative to
                        // Position, transformed and moved back, so the scaling acts about the
                        // particle's centre.
                        Microsoft.Xna.Framework.Matrix scale = MatrixUtil.A(particle.ScaleSpeed.X * particle.Age, particle.ScaleSpeed.Y * particle.Age, particle.ScaleSpeed.Z * particle.Age);
                        for (int j = 0; j < 4; j++)
                        {
                            bool valid;
                            ref Microsoft.Xna.Framework.Vector3 corner = ref quadList.a(i, j, out valid);
                            if (valid)
                            {
                                corner = corner - particle.Position;
                                corner = Microsoft.Xna.Framework.Vector3.Transform(corner, scale);
                                corner = corner + particle.Position;
                            }
                        }
                    }
                    // BlendType 1 sends R, G and bvx each multiplied by bvy, followed by bvy
                    // itself: 1, 0.5, 0 with 0.5 becomes 0.5, 0.25, 0, 0.5. Otherwise
                    // UseFullColour chooses Colour over RenderColour.
                    if (parameters.BlendType == 1)
                    {
                        Microsoft.Xna.Framework.Color premultiplied = new Microsoft.Xna.Framework.Color(particle.Colour.R * particle.Colour.bvy, particle.Colour.G * particle.Colour.bvy, particle.Colour.bvx * particle.Colour.bvy, particle.Colour.bvy);
                        quadList.A(i, ref premultiplied);
                    }
                    else if (parameters.UseFullColour)
                    {
                        quadList.A(i, ref particle.Colour);
                    }
                    else
                    {
                        quadList.A(i, ref particle.RenderColour);
                    }
                }
            }
            quadList.b();
        }

        /// <summary>
        /// Copies points into a new array on target and records the bounding box that
        /// CreateParticle's mode 8 divides by. Points (2, 3), (6, 1) and (4, 7) give SpreadMinX 2,
        /// SpreadWidth 4, SpreadMinY 1 and SpreadHeight 6. Create works on a copy of the
        /// parameters, so for a created system call this on GetParameters().
        /// </summary>
        public static void SetSpreadPoints(ParticleParameters target, Engine.IVector2d[] points)
        {
            if (target == null)
            {
                return;
            }
            // Null or empty input clears SpreadPoints but leaves the old bounds in place.
            if (points == null || points.Length == 0)
            {
                target.SpreadPoints = null;
                return;
            }
            target.SpreadPoints = new Engine.IVector2d[points.Length];
            Array.Copy(points, target.SpreadPoints, points.Length);
            int minX = 10000;
            int maxX = -10000;
            int minY = 10000;
            int maxY = -10000;
            for (int i = 0; i < target.SpreadPoints.Length; i++)
            {
                if (target.SpreadPoints[i].X < minX)
                {
                    minX = target.SpreadPoints[i].X;
                }
                if (target.SpreadPoints[i].X > maxX)
                {
                    maxX = target.SpreadPoints[i].X;
                }
                if (target.SpreadPoints[i].Y < minY)
                {
                    minY = target.SpreadPoints[i].Y;
                }
                if (target.SpreadPoints[i].Y > maxY)
                {
                    maxY = target.SpreadPoints[i].Y;
                }
            }
            // A single point, or points that share one X or one Y, give a zero width or height,
            // which mode 8 refuses.
            target.SpreadMinX = minX;
            target.SpreadWidth = maxX - minX;
            target.SpreadMinY = minY;
            target.SpreadHeight = maxY - minY;
        }

        /// <summary>
        /// Settings a system copies in Create. CreateParticle reads the start values and spread,
        /// UpdateParticle the attractor, rotation and alpha switch, UpdateEmission the rates,
        /// timing and phases, and Render and DrawParticles the blend, depth, texture and colour
        /// choice.
        /// </summary>
        public class ParticleParameters
        {
            public int BurstRate = 0;
            public int ContinuousRate = 0;
            /// <summary>
            /// Read only by UpdateEmission. 0 emits on every call without aging particles, 1 ages
            /// them and emits only on bursts, and 2 ages them and emits on bursts or while at least
            /// one is live.
            /// </summary>
            public sbyte EmitMode = 0;
            public App.Pictures.ManagedTexture Texture = null;
            public bool UseFullColour = false;
            public bool StartsVisible = false;
            public sbyte BlendType = 0;
            /// <summary>
            /// Particles per unit of time added to the base count, with any fraction carried to the
            /// next call.
            /// </summary>
            public uint EmissionRate = 0;
            public float MinimumEmitInterval = 0.0f;
            public float LifetimeBase = 0.0f;
            public float LifetimeRandom = 0.0f;
            public float LifetimeResult = 0.0f;
            public float SpeedBase = 0.0f;
            public bool UseAttractor = false;
            public Engine.BVector3d AttractorAxes;
            public float AttractorStrengthBase = 0.0f;
            public float AttractorStrengthRange = 0.0f;
            public Engine.ColourRGB StartColourMin;
            public Engine.ColourRGB EndColourMin;
            public Engine.ColourRGB StartColourMax;
            public Engine.ColourRGB EndColourMax;
            public bool UseStartColourRange = false;
            public bool UseEndColourRange = false;
            public float AlphaStart = 0.0f;
            public float AlphaEnd = 0.0f;
            public float SizeStart = 0.0f;
            public float SizeEnd = 0.0f;
            /// <summary>
            /// Values 0 to 8 are handled in CreateParticle; any other value adds no offset.
            /// </summary>
            public sbyte SpreadMode = 0;
            /// <summary>
            /// Divides every spread offset; CreateParticle refuses a value that is not positive.
            /// </summary>
            public float SpreadScale = 0.0f;
            public float SpreadMin = 0.0f;
            public float SpreadMax = 0.0f;
            public float SpreadAngle = 0.0f;
            public Microsoft.Xna.Framework.Vector3 SourcePosition = Microsoft.Xna.Framework.Vector3.Zero;
            public bool UseVelocityRandom = false;
            public Interpolation.JitterRange VelocityRandomizer;
            public bool UseAccelerationRandom = false;
            public Interpolation.JitterRange AccelerationRandomizer;
            public bool UseRotationRandom = false;
            public Interpolation.JitterRange RotationRandomizer;
            public bool UseScaleRandom = false;
            public Interpolation.JitterRange ScaleRandomizer;
            public bool UseAngularRandom = false;
            public Interpolation.JitterRange AngularRandomizer;
            public bool UseOscillation = false;
            public Interpolation.JitterRange OscillationSpeed;
            /// <summary>
            /// One mode per axis X, Y, Z; values 1 to 5 select a wave in CreateParticle.
            /// </summary>
            public sbyte[] OscillationModes = new sbyte[3];
            public Interpolation.JitterRange OscillationAmplitude;
            public bool UseAlternateQuadOrder = false;
            public bool DepthWrite = false;
            /// <summary>
            /// Per-axis phase that UpdateEmission advances and wraps by TwoPi.
            /// </summary>
            public float[] OscillationPhases = new float[3];
            public Engine.IVector2d[] SpreadPoints = null;
            /// <summary>
            /// Bounds written by SetSpreadPoints; they are not recomputed if SpreadPoints is
            /// assigned directly.
            /// </summary>
            public int SpreadMinX = 0;
            public int SpreadWidth = 0;
            public int SpreadMinY = 0;
            public int SpreadHeight = 0;

            /// <summary>
            /// Copies members with CopyMembersFrom, then gives this object its own
            /// OscillationModes, OscillationPhases and SpreadPoints arrays, so writes into those
            /// arrays on source do not reach this copy.
            /// </summary>
            public void CopyFrom(ParticleParameters source)
            {
                Tutorials.Utility.CopyMembersFrom(this, source);
                OscillationModes = new sbyte[3];
                for (int i = 0; i < 3; i++)
                {
                    OscillationModes[i] = source.OscillationModes[i];
                }
                OscillationPhases = new float[3];
                for (int j = 0; j < 3; j++)
                {
                    OscillationPhases[j] = source.OscillationPhases[j];
                }
                SpreadPoints = null;
                if (source.SpreadPoints != null)
                {
                    SpreadPoints = new Engine.IVector2d[source.SpreadPoints.Length];
                    for (int k = 0; k < source.SpreadPoints.Length; k++)
                    {
                        SpreadPoints[k] = new Engine.IVector2d(ref source.SpreadPoints[k]);
                    }
                }
            }
        }

        /// <summary>
        /// One pool slot, copied by value. Age -1 or lower marks the slot free; any other value is
        /// the time since creation. ColourDelta, AlphaRate and SizeRate are per unit of time and
        /// set in CreateParticle, and only the fade-in switch recomputes AlphaRate.
        /// </summary>
        public struct Particle
        {
            /// <summary>
            /// Position before the last UpdateParticle step.
            /// </summary>
            public Microsoft.Xna.Framework.Vector3 PreviousPosition;
            public Microsoft.Xna.Framework.Vector3 Position;
            public Microsoft.Xna.Framework.Vector3 Velocity;
            public Microsoft.Xna.Framework.Vector3 Acceleration;
            /// <summary>
            /// Per-axis factor CreateParticle multiplies into the starting direction.
            /// </summary>
            public Microsoft.Xna.Framework.Vector3 InitialSpeed;
            public Engine.ColourRGBA Colour;
            /// <summary>
            /// Its bvy is set alongside Colour's, and it is the colour sent when BlendType is not 1
            /// and UseFullColour is off.
            /// </summary>
            public Engine.ColourRGBA RenderColour;
            public Engine.ColourRGBA ColourDelta;
            /// <summary>
            /// While set, AgeInPhase drives bvy, as described in UpdateParticle.
            /// </summary>
            public Engine.BoolOneByte IsFadingIn;
            public float AgeInPhase;
            public float AlphaValue;
            public float AlphaRate;
            public float Size;
            public float SizeRate;
            public float Age;
            public float Lifetime;
            public float AttractorStrength;
            public Microsoft.Xna.Framework.Vector3 RotationSpeed;
            public Microsoft.Xna.Framework.Vector3 AngularSpeed;
            public Microsoft.Xna.Framework.Vector3 ScaleSpeed;
        }
    }
}
