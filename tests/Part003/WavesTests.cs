/*
 * Checks that a Waves component changes the heights of a mesh's vertices over frames. The test
 * builds a GameObject with a three-vertex mesh, all at height 0. It runs the engine loop for one
 * frame and records the heights, then runs 30 more frames and compares. The finally block resets
 * the engine loop so its state does not carry into other tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace com.cyvonex.Tests.Part003
{
    public class WavesTests
    {
        [Fact]
        public void WavesMoveTheMeshsVerticesOverFrames()
        {
            try
            {
                var water = new GameObject("Water");
                Mesh mesh = water.AddComponent<MeshFilter>().mesh;
                mesh.vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1.5f, 0f, 0.5f), new Vector3(3f, 0f, 2f) };
                water.AddComponent<Waves>();

                EngineLoop.Run(1);
                // The heights are copied into an array so that the comparison uses values taken
                // after the first frame, not the live mesh.
                float[] first = mesh.vertices.Select(v => v.y).ToArray();
                EngineLoop.Run(30);

                Assert.NotEqual(first, mesh.vertices.Select(v => v.y).ToArray());
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }
}
