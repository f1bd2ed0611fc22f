/*
 * Holds a fixed-size batch of triangles in one of six vertex layouts and draws them as an indexed
 * triangle list through the loader's nH effect. The constructor fixes the layout and calls
 * Allocate, which creates only the matching vertex array plus an index array, both with three
 * slots per triangle. The Set methods then fill positions, colours, texture coordinates or normals
 * one triangle at a time, each checking the triangle number and the layout before writing.
 * Positions either go in raw through SetTriangleVertexPositions or are first mapped through view,
 * loader and viewport unprojection in SetTriangleProjected. Draw binds the texture and adjusts
 * vertex colour state, runs every effect pass, then undoes that setup. Clear drops all arrays, and
 * Allocate must run again before triangles can be set or drawn.
 */
using Tutorials;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Common;

namespace App.Pictures
{
    /// <summary>
    /// Each triangle owns three consecutive vertex slots and shares none with other triangles, so
    /// triangle n occupies slots 3n to 3n+2 in both the vertex array and the index array.
    /// </summary>
    public class TriangleBuffer
    {
        // Type of this primitive triangles
        public enum VertexKind
        {
            /// <summary>
            /// None has no vertex array: Allocate with a positive count logs through Log.F and
            /// returns false for it, leaving the buffer cleared.
            /// </summary>
            None = 0x00,
            PositionColor = 0x01,
            PositionTexture = 0x02,
            PositionNormalTexture = 0x03,
            PositionColorTexture = 0x04,
            /// <summary>
            /// PositionNormalColor uses PositionNormalColorVertex, whose tM, tm and tN fields
            /// receive position, normal and colour in the setters below.
            /// </summary>
            PositionNormalColor = 0x05,
            /// <summary>
            /// FullVertex uses FullVertexData, whose tj, tk, tK and tL fields receive position,
            /// texture coordinate, normal and colour in the setters below.
            /// </summary>
            FullVertex = 0x06
        }

        private GameContext context;
        /// <summary>
        /// Every point given to SetTriangleProjected passes through A on this object before
        /// unprojection.
        /// </summary>
        private BoardView view;
        /// <summary>
        /// Supplies the nH effect, texture binding and release for Draw, and the extra point
        /// mapping used in SetTriangleProjected.
        /// </summary>
        private ContentLoader loader;
        /// <summary>
        /// True only after Allocate succeeds with a positive count; Clear, a non-positive count and
        /// the constructor's default count all leave it false.
        /// </summary>
        private bool ready; // Status
        /// <summary>
        /// Only the constructor assigns it, so a buffer keeps one layout for its whole life.
        /// </summary>
        private VertexKind vertexKind; // Type
        /// <summary>
        /// Read on every Draw, so SetTexture takes effect at the next draw; null skips both binding
        /// and release.
        /// </summary>
        private ManagedTexture texture; // Texture map
        /// <summary>
        /// Allocate keeps this below 0x2AAA, so 3 * count slots and their index values fit in a
        /// short.
        /// </summary>
        private short triangleCount; // Count of triangles
        private short[] indices; // Vertex indices array
        /// <summary>
        /// Only the array matching vertexKind is created; the others stay null after Allocate with
        /// a positive count, or are zero-length when the count is zero or less.
        /// </summary>
        private VertexPositionColor[] positionColorVertices; // Pos, Col
        private VertexPositionTexture[] positionTextureVertices; // Pos, Tex
        private VertexPositionColorTexture[] positionColorTextureVertices; // Pos, Col, Tex
        private VertexPositionNormalTexture[] positionNormalTextureVertices; // Pos, Nrm, Tex
        private PositionNormalColorVertex[] positionNormalColorVertices; // Pos, Col. Nrm
        private FullVertexData[] fullVertices; // Pos, Tex, Nrm

        public bool IsReady()
        {
            return ready; }

        public VertexKind GetVertexType()
        {
            return vertexKind; }

        public ManagedTexture GetTexture()
        {
            return texture; }

        /// <summary>
        /// The layout is not checked: a texture stored on a PositionColor or PositionNormalColor
        /// buffer is never bound by Draw.
        /// </summary>
        public void SetTexture(ManagedTexture value)
        {
            texture = value; }

        /// <summary>
        /// With the defaults the buffer starts empty: count 0 makes Allocate create zero-length
        /// arrays and leave ready false, so triangles need a later Allocate with a positive count.
        /// </summary>
        public TriangleBuffer(GameContext gameContext, VertexKind kind, short count = 0, ManagedTexture tex = null)
        {
            context = gameContext;
            ready = false;
            vertexKind = kind;
            texture = tex;
            triangleCount = 0;
            // view and loader are fetched once here and kept for the life of the buffer.
            view = context.P();
            loader = context.p();
            Allocate(count); }

        /// <summary>
        /// Runs Clear, which only resets fields to null and zero and touches no texture or loader
        /// state.
        /// </summary>
        ~TriangleBuffer() { Clear(); }

        // Allocate buffer for triangles
        public bool Allocate(short count)
        {
            // Clearing first means a rejected count leaves the buffer empty with count 0 instead
            // of keeping the old triangles.
            Clear();
            // Zero or negative counts succeed with zero-length arrays for every layout, so indices
            // is not null afterwards, but ready stays false.
            if (count <= 0)
            {
                triangleCount = 0;
                indices = new short[0];
                positionColorVertices = new VertexPositionColor[0];
                positionTextureVertices = new VertexPositionTexture[0];
                positionColorTextureVertices = new VertexPositionColorTexture[0];
                positionNormalTextureVertices = new VertexPositionNormalTexture[0];
                positionNormalColorVertices = new PositionNormalColorVertex[0];
                fullVertices = new FullVertexData[0];
                ready = false;
                return true;
            }
            // 3 * 0x2AAA is 32766; the largest accepted count, 10921, needs 32763 slots with a
            // highest index of 32762, below short's 32767 limit.
            if (count >= 0x2AAA)
            {
                Log.e("Too many triangles");
                return false;
            }
            // Only the array for vertexKind is created, three slots per triangle, so count 4 gives
            // 12 vertices.
            if (vertexKind == VertexKind.PositionColor) { positionColorVertices = new VertexPositionColor[3 * count]; }
            else if (vertexKind == VertexKind.PositionTexture) { positionTextureVertices = new VertexPositionTexture[3 * count]; }
            else if (vertexKind == VertexKind.PositionColorTexture) { positionColorTextureVertices = new VertexPositionColorTexture[3 * count]; }
            else if (vertexKind == VertexKind.PositionNormalTexture) { positionNormalTextureVertices = new VertexPositionNormalTexture[3 * count]; }
            else if (vertexKind == VertexKind.PositionNormalColor) { positionNormalColorVertices = new PositionNormalColorVertex[3 * count]; }
            else if (vertexKind == VertexKind.FullVertex) { fullVertices = new FullVertexData[3 * count]; }
            else { Log.F(null); return false; }
            indices = new short[3 * count];
            // Each triangle is listed as slots 3n, 3n+2, 3n+1. The setters store the first point
            // at 3n, the second at 3n+2 and the third at 3n+1, so the draw reads them back in
            // argument order; for triangle 2 the indices are 6, 8, 7, holding p1, p2, p3.
            for (short num = 0x00; num < count; num += 0x01)
            {
                int num2 = num * 0x03;
                indices[num2] = (short)(3 * num);
                indices[num2 + 1] = (short)(2 + 3 * num);
                indices[num2 + 2] = (short)(1 + 3 * num);
            }
            // Count and ready are set only after the arrays exist, so a false return never leaves
            // a count without storage.
            triangleCount = count;
            ready = true;
            return true;
        }

        // Get count of triangles
        public short GetTriangleCount()
        { return triangleCount; }

        public bool HasTriangles()
        { return triangleCount > 0; }

        /// <summary>
        /// Returns false with a log when the count has reached 0x2AAA, a value Allocate never
        /// stores; otherwise it calls Log.F with null before returning true.
        /// </summary>
        public bool ValidateCapacity()
        {
            if (triangleCount >= 0x2AAA)
            {
                Log.e("Too many triangles");
                return false;
            }
            Log.F(null);
            return true;
        }

        /// <summary>
        /// Each point first goes through view.A. With identity world, view and projection matrices,
        /// Viewport.Unproject only maps viewport pixels to normalized device space: for an 800 by
        /// 600 viewport at the origin with depth range 0 to 1, (400, 300, 0.5) becomes (0, 0, 0.5)
        /// and (0, 0, z) becomes (-1, 1, z).
        /// </summary>
        public void SetTriangleProjected(int triangle, [In][ParamTag] ref Vector3 p1, [In][ParamTag] ref Vector3 p2, [In][ParamTag] ref Vector3 p3)
        {
            Vector3 a2 = view.A(p1);
            Vector3 b2 = view.A(p2);
            Vector3 c2 = view.A(p3);
            // Without a graphics device, or when loader.aS() is true, the points are unprojected
            // directly; otherwise each also goes through loader.A with the viewport first.
            if (context.GraphicsDevice == null || loader.aS())
            {
                // With no device the viewport is built at origin 0, 0 from the W and H of
                // context.QB.A().
                var viewport = context.GraphicsDevice != null
                    ? context.GraphicsDevice.Viewport
                    : new Viewport(0, 0, context.QB.A().W, context.QB.A().H);
                var a3 = viewport.Unproject(a2, Matrix.Identity, Matrix.Identity, Matrix.Identity);
                var b3 = viewport.Unproject(b2, Matrix.Identity, Matrix.Identity, Matrix.Identity);
                var c3 = viewport.Unproject(c2, Matrix.Identity, Matrix.Identity, Matrix.Identity);
                SetTriangleVertexPositions(triangle, ref a3, ref b3, ref c3);
                return;
            }
            {
                // This branch runs only when GraphicsDevice is non-null, so the device viewport is
                // always the one chosen here.
                var viewport2 = context.GraphicsDevice != null
                    ? context.GraphicsDevice.Viewport
                    : new Viewport(0, 0, context.QB.A().W, context.QB.A().H);
                // loader.A takes the viewport and the point by reference, and its result replaces
                // the point that gets unprojected.
                var a4 = loader.A(ref viewport2, ref a2);
                var b4 = loader.A(ref viewport2, ref b2);
                var c4 = loader.A(ref viewport2, ref c2);
                var a5 = viewport2.Unproject(a4, Matrix.Identity, Matrix.Identity, Matrix.Identity);
                var b5 = viewport2.Unproject(b4, Matrix.Identity, Matrix.Identity, Matrix.Identity);
                var c5 = viewport2.Unproject(c4, Matrix.Identity, Matrix.Identity, Matrix.Identity);
                SetTriangleVertexPositions(triangle, ref a5, ref b5, ref c5);
            }
        }

        /// <summary>
        /// Builds the three points and sends them through the projection path;
        /// SetTriangleVertexCoords stores coordinates unchanged instead.
        /// </summary>
        public void SetTriangleFromCoords(int triangle, float x1, float y1, float z1, float x2, float y2, float z2, float x3, float y3, float z3)
        { var a = new Vector3(x1, y1, z1); var b = new Vector3(x2, y2, z2); var c = new Vector3(x3, y3, z3); SetTriangleProjected(triangle, ref a, ref b, ref c); }

        /// <summary>
        /// Stores positions exactly as given, with no projection. On a cleared or empty buffer the
        /// count is 0, so the first check rejects every triangle number.
        /// </summary>
        public void SetTriangleVertexPositions(int triangle, [In][ParamTag] ref Vector3 p1, [In][ParamTag] ref Vector3 p2, [In][ParamTag] ref Vector3 p3)
        {
            if (triangle < 0 || triangle >= triangleCount)
            { Log.e("Bad triangle num: " + triangle); return; }
            if (indices == null)
            { Log.h(null); return; }
            int num = triangle * 0x03;
            // p1 goes to num, p2 to num+2 and p3 to num+1, matching the index pattern from
            // Allocate; the texture and normal setters use the same mapping, so uvN and nN line up
            // with pN.
            switch (vertexKind)
            {
                case VertexKind.PositionColor:
                    positionColorVertices[num].Position = p1;
                    positionColorVertices[num + 2].Position = p2;
                    positionColorVertices[num + 1].Position = p3;
                    break;
                case VertexKind.PositionTexture:
                    positionTextureVertices[num].Position = p1;
                    positionTextureVertices[num + 2].Position = p2;
                    positionTextureVertices[num + 1].Position = p3;
                    break;
                case VertexKind.PositionColorTexture:
                    positionColorTextureVertices[num].Position = p1;
                    positionColorTextureVertices[num + 2].Position = p2;
                    positionColorTextureVertices[num + 1].Position = p3;
                    break;
                case VertexKind.PositionNormalTexture:
                    positionNormalTextureVertices[num].Position = p1;
                    positionNormalTextureVertices[num + 2].Position = p2;
                    positionNormalTextureVertices[num + 1].Position = p3;
                    break;
                case VertexKind.PositionNormalColor:
                    positionNormalColorVertices[num].tM = p1;
                    positionNormalColorVertices[num + 2].tM = p2;
                    positionNormalColorVertices[num + 1].tM = p3;
                    break;
                case VertexKind.FullVertex:
                    fullVertices[num].tj = p1;
                    fullVertices[num + 2].tj = p2;
                    fullVertices[num + 1].tj = p3;
                    break;
                default:
                    // None reaches this branch and only logs; no vertex is written.
                    Log.e("Not supported for type: " + vertexKind);
                    break;
            }
        }

        public void SetTriangleVertexCoords(int triangle, float x1, float y1, float z1, float x2, float y2, float z2, float x3, float y3, float z3)
        { var a = new Vector3(x1, y1, z1); var b = new Vector3(x2, y2, z2); var c = new Vector3(x3, y3, z3); SetTriangleVertexPositions(triangle, ref a, ref b, ref c); }

        /// <summary>
        /// All three slots get the same colour, so slot order does not matter here. PositionTexture
        /// and PositionNormalTexture have no colour field and only log.
        /// </summary>
        public void SetTriangleColor(int triangle, [In][ParamTag] ref ColourRGBA col)
        {
            if (triangle < 0 || triangle >= triangleCount)
            { Log.e("Bad triangle num: " + triangle); return; }
            if (indices == null)
            { Log.h(null); return; }
            int num = triangle * 0x3;
            // The Color is built from the ColourRGBA's R, G, bvx and bvy, in that order.
            var col2 = new Color(col.R, col.G, col.bvx, col.bvy);
            switch (vertexKind)
            {
                case VertexKind.PositionColor:
                    positionColorVertices[num].Color = col2;
                    positionColorVertices[num + 1].Color = col2;
                    positionColorVertices[num + 2].Color = col2;
                    break;
                case VertexKind.PositionColorTexture:
                    positionColorTextureVertices[num].Color = col2;
                    positionColorTextureVertices[num + 1].Color = col2;
                    positionColorTextureVertices[num + 2].Color = col2;
                    break;
                case VertexKind.PositionNormalColor:
                    positionNormalColorVertices[num].tN = col2;
                    positionNormalColorVertices[num + 1].tN = col2;
                    positionNormalColorVertices[num + 2].tN = col2;
                    break;
                case VertexKind.FullVertex:
                    fullVertices[num].tL = col2;
                    fullVertices[num + 1].tL = col2;
                    fullVertices[num + 2].tL = col2;
                    break;
                default:
                    Log.e("Not applicable for type: " + vertexKind);
                    break;
            }
        }

        /// <summary>
        /// Wraps the RGB colour in a ColourRGBA with 1f as the extra argument and colours the whole
        /// triangle.
        /// </summary>
        public void SetTriangleColorRgb(int triangle, [In][ParamTag] ref ColourRGB col)
        { var col2 = new ColourRGBA(ref col, 1f); SetTriangleColor(triangle, ref col2); }

        /// <summary>
        /// vertex is a raw slot offset, not the argument position used by the position setters:
        /// vertex 1 colours slot 3n+1, which holds the third point given to
        /// SetTriangleVertexPositions, and vertex 2 colours the slot holding the second.
        /// </summary>
        public void SetVertexColor(int triangle, sbyte vertex, [In][ParamTag] ref ColourRGBA col)
        {
            if (triangle < 0 || triangle >= triangleCount)
            { Log.e("Bad triangle num: " + triangle); return; }
            // Only 0, 1 and 2 are accepted.
            if (vertex < 0 || vertex >= 3)
            { Log.e("Bad vertex num: " + vertex); return; }
            if (indices == null)
            { Log.h(null); return; }
            // For triangle 3 and vertex 2 the slot is 3 * 3 + 2 = 11.
            int num = (triangle * 0x3) + vertex;
            var col2 = new Color(col.R, col.G, col.bvx, col.bvy);
            switch (vertexKind)
            {
                case VertexKind.PositionColor:
                    positionColorVertices[num].Color = col2;
                    break;
                case VertexKind.PositionColorTexture:
                    positionColorTextureVertices[num].Color = col2;
                    break;
                case VertexKind.PositionNormalColor:
                    positionNormalColorVertices[num].tN = col2;
                    break;
                case VertexKind.FullVertex:
                    fullVertices[num].tL = col2;
                    break;
                default:
                    Log.e("Not applicable for type: " + vertexKind);
                    break;
            }
        }

        /// <summary>
        /// Wraps the RGB colour with 1f as the extra argument and colours a single vertex.
        /// </summary>
        public void SetVertexColorRgb(int triangle, sbyte vertex, [In][ParamTag] ref ColourRGB col)
        { var col2 = new ColourRGBA(ref col, 1f); SetVertexColor(triangle, vertex, ref col2); }

        /// <summary>
        /// uv2 goes to num+2 and uv3 to num+1, the slots where the position setter puts p2 and p3.
        /// PositionColor and PositionNormalColor have no texture coordinates and only log.
        /// </summary>
        public void SetTriangleTexCoords(int triangle, Vector2 uv1, Vector2 uv2, Vector2 uv3)
        {
            if (triangle < 0 || triangle >= triangleCount)
            { Log.e("Bad triangle num: " + triangle); return; }
            if (indices == null)
            { Log.h(null); return; }
            int num = triangle * 0x03;
            switch (vertexKind)
            {
                case VertexKind.PositionTexture:
                    positionTextureVertices[num].TextureCoordinate = uv1;
                    positionTextureVertices[num + 2].TextureCoordinate = uv2;
                    positionTextureVertices[num + 1].TextureCoordinate = uv3;
                    break;
                case VertexKind.PositionColorTexture:
                    positionColorTextureVertices[num].TextureCoordinate = uv1;
                    positionColorTextureVertices[num + 2].TextureCoordinate = uv2;
                    positionColorTextureVertices[num + 1].TextureCoordinate = uv3;
                    break;
                case VertexKind.PositionNormalTexture:
                    positionNormalTextureVertices[num].TextureCoordinate = uv1;
                    positionNormalTextureVertices[num + 2].TextureCoordinate = uv2;
                    positionNormalTextureVertices[num + 1].TextureCoordinate = uv3;
                    break;
                case VertexKind.FullVertex:
                    fullVertices[num].tk = uv1;
                    fullVertices[num + 2].tk = uv2;
                    fullVertices[num + 1].tk = uv3;
                    break;
                default:
                    Log.e("Not applicable for type: " + vertexKind);
                    break;
            }
        }

        /// <summary>
        /// Packs each u, v pair into a Vector2 in argument order.
        /// </summary>
        public void SetTriangleTexCoordsFloat(int triangle, float u1, float v1, float u2, float v2, float u3, float v3)
        { SetTriangleTexCoords(triangle, new Vector2(u1, v1), new Vector2(u2, v2), new Vector2(u3, v3)); }

        /// <summary>
        /// Only the three layouts with a normal field accept normals; the slot mapping matches the
        /// position setter, so n1, n2 and n3 pair with p1, p2 and p3.
        /// </summary>
        public void SetTriangleNormals(int triangle, [In][ParamTag] ref Vector3 n1, [In][ParamTag] ref Vector3 n2, [In][ParamTag] ref Vector3 n3)
        {
            if (triangle < 0 || triangle >= triangleCount)
            { Log.e("Bad triangle num: " + triangle); return; }
            if (indices == null)
            { Log.h(null); return; }
            int num = triangle * 0x3;
            switch (vertexKind)
            {
                case VertexKind.PositionNormalTexture:
                    positionNormalTextureVertices[num].Normal = n1;
                    positionNormalTextureVertices[num + 2].Normal = n2;
                    positionNormalTextureVertices[num + 1].Normal = n3;
                    break;
                case VertexKind.PositionNormalColor:
                    positionNormalColorVertices[num].tm = n1;
                    positionNormalColorVertices[num + 2].tm = n2;
                    positionNormalColorVertices[num + 1].tm = n3;
                    break;
                case VertexKind.FullVertex:
                    fullVertices[num].tK = n1;
                    fullVertices[num + 2].tK = n2;
                    fullVertices[num + 1].tK = n3;
                    break;
                default:
                    Log.e("Not applicable for type: " + vertexKind);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the loader has no nH effect or the buffer is cleared. Setup, every
        /// pass and teardown run inside one try, and an exception from any of them is handed to
        /// Log.A instead of reaching the caller.
        /// </summary>
        public void Draw()
        {
            if (loader.nH == null || indices == null) return;
            try
            {
                // PositionColor and PositionNormalColor need no setup here, so a stored texture is
                // not bound for them.
                switch (vertexKind)
                {
                    case VertexKind.PositionTexture:
                        if (texture != null)
                            loader.A(texture.Texture);
                        // For the two texture layouts without colour, vertex colours are turned
                        // off for the draw and on again after it. The colour-texture layouts
                        // leave them untouched.
                        loader.nH.VertexColorEnabled = false;
                        break;
                    case VertexKind.PositionColorTexture:
                        if (texture != null)
                            loader.A(texture.Texture);
                        break;
                    case VertexKind.PositionNormalTexture:
                        if (texture != null)
                            loader.A(texture.Texture);
                        loader.nH.VertexColorEnabled = false;
                        break;
                    case VertexKind.FullVertex:
                        if (texture != null)
                            loader.A(texture.Texture);
                        break;
                }
                // loader.E runs after texture binding and the colour change and before any pass is
                // applied.
                loader.E();
                // Every pass draws the whole array; the primitive count indices.Length / 3 equals
                // the triangle count, so 12 indices draw 4 triangles.
                foreach (var current in loader.nH.CurrentTechnique.Passes)
                {
                    current.Apply();
                    switch (vertexKind)
                    {
                        case VertexKind.PositionColor:
                            context.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, positionColorVertices, 0, positionColorVertices.Length,
                                indices, 0, indices.Length / 3);
                            break;
                        case VertexKind.PositionTexture:
                            context.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, positionTextureVertices, 0, positionTextureVertices.Length,
                                indices, 0, indices.Length / 3);
                            break;
                        case VertexKind.PositionColorTexture:
                            context.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, positionColorTextureVertices, 0, positionColorTextureVertices.Length,
                                indices, 0, indices.Length / 3);
                            break;
                        case VertexKind.PositionNormalTexture:
                            context.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, positionNormalTextureVertices, 0, positionNormalTextureVertices.Length,
                                indices, 0, indices.Length / 3);
                            break;
                        case VertexKind.PositionNormalColor:
                            context.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, positionNormalColorVertices, 0, positionNormalColorVertices.Length,
                                indices, 0, indices.Length / 3);
                            break;
                        case VertexKind.FullVertex:
                            context.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, fullVertices, 0, fullVertices.Length,
                                indices, 0, indices.Length / 3);
                            break;
                        // Reached by a None buffer allocated with count zero or less, which has a
                        // non-null index array; it logs once per pass and draws nothing.
                        default:
                            Log.e("Not implemented for type: " + vertexKind);
                            break;
                    }
                }
                // Texture release and the colour reset mirror the setup switch case for case, so the
                // loader is left as it was for the next buffer drawn.
                switch (vertexKind)
                {
                    case VertexKind.PositionTexture:
                        if (texture != null)
                            loader.d();
                        loader.nH.VertexColorEnabled = true;
                        break;
                    case VertexKind.PositionColorTexture:
                        if (texture != null)
                            loader.d();
                        break;
                    case VertexKind.PositionNormalTexture:
                        if (texture != null)
                            loader.d();
                        loader.nH.VertexColorEnabled = true;
                        break;
                    case VertexKind.FullVertex:
                        if (texture != null)
                            loader.d();
                        break;
                }
            }
            catch (Exception ex)
            { Log.A(ex, null); }
        }

        // Clear buffer
        public void Clear()
        {
            // With indices null Draw returns early, and with the count at 0 every setter rejects
            // its triangle number, so Allocate must run before the buffer is used again.
            indices = null;
            positionColorVertices = null;
            positionTextureVertices = null;
            positionColorTextureVertices = null;
            positionNormalTextureVertices = null;
            positionNormalColorVertices = null;
            fullVertices = null;
            triangleCount = 0;
            ready = false;
        }
    }
}
