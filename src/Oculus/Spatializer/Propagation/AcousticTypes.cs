using System;
using System.Runtime.InteropServices;

namespace Oculus.Spatializer.Propagation {
    /// <summary>
    /// Winged Edge Face type: triangles or quads.
    /// </summary>
    public enum FaceType : uint {
        TRIANGLES,
        QUADS
    }
    /// <summary>
    /// Material property types.
    /// </summary>
    public enum MaterialProperty : uint {
        ABSORPTION,
        TRANSMISSION,
        SCATTERING
    }

    /// <summary>
    /// Per-material, per-geometry mesh group data.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct MeshGroup {
        /// <summary>
        /// UIntPtr keeps these pointer-sized, matching a native size_t on both 32- and 64-bit
        /// builds.
        /// </summary>
        public UIntPtr indexOffset;
        public UIntPtr faceCount;
        /// <summary>
        /// Marshaled as a 4-byte unsigned value to match the uint backing of FaceType.
        /// </summary>
        [MarshalAs( UnmanagedType.U4 )]
        public Oculus.Spatializer.Propagation.FaceType faceType;
        /// <summary>
        /// Native material handle, not owned or freed by this struct.
        /// </summary>
        public IntPtr material;
    }
}
