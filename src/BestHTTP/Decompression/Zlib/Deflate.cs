using System.Runtime.InteropServices;

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// NeedMore is pinned to 0, so a default BlockState means the block is not complete. The other
    /// states follow as 1, 2 and 3, and their order is their value.
    /// </summary>
    internal enum BlockState
    {
        NeedMore = 0, // block not completed, need more input or more output
        BlockDone, // block flush performed
        FinishStarted, // finish started, need only more output at next deflate
        FinishDone // finish done, accept no more input or output
    }

    /// <summary>
    /// Specifies whether a stream compresses or decompresses the data.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// Used to specify that the stream should compress the data.
        /// </summary>
        Compress = 0,

        /// <summary>
        /// Used to specify that the stream should decompress the data.
        /// </summary>
        Decompress = 1
    }

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>No flush at all.</summary>
        None = 0,

        /// <summary>Closes the current block, but doesn't flush it to
        /// the output. Used internally only in hypothetical
        /// scenarios.  This was supposed to be removed by Zlib, but it is
        /// still in use in some edge cases.
        /// </summary>
        Partial,

        /// <summary>
        /// Use this during compression to specify that all pending output should be
        /// flushed to the output buffer and the output should be aligned on a byte
        /// boundary.  You might use this in a streaming communication scenario, so that
        /// the decompressor can get all input data available so far. When using this
        /// with a ZlibCodec, <c>AvailableBytesIn</c> will be zero after the call if
        /// enough output space has been provided before the call.  Flushing will
        /// degrade compression and so it should be used only when necessary.
        /// </summary>
        Sync,

        /// <summary>
        /// Use this during compression to specify that all output should be flushed, as
        /// with <c>FlushType.Sync</c>, but also, the compression state should be reset
        /// so that decompression can restart from this point if previous compressed
        /// data has been damaged or if random access is desired.  Using
        /// <c>FlushType.Full</c> too often can significantly degrade the compression.
        /// </summary>
        Full,

        /// <summary>Signals the end of the compression/decompression stream.</summary>
        Finish
    }

    /// <summary>
    /// The flavors start at 1950 instead of 0, so default(ZlibStreamFlavor) matches none of them.
    /// An unassigned flavor field is therefore not silently ZLIB.
    /// </summary>
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

    /// <summary>
    /// Store is member 0 and so is the value of any DeflateFlavor that was never set. Reordering
    /// these members changes that default.
    /// </summary>
    internal enum DeflateFlavor { Store, Fast, Slow }

    /// <summary>
    /// The strategy the compressor uses when compressing the data.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for normal data.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The <c>Filtered</c> strategy is intended to be used most effectively with
        /// data produced by a filter or predictor.  By this definition, filtered data
        /// consists mostly of small values with a somewhat random distribution.  In
        /// this case, the compression algorithm is tuned to compress them better.  The
        /// effect of <c>Filtered</c> is to force more Huffman coding and less
        /// string matching; it is a half-step between <c>Default</c> and <c>HuffmanOnly</c>.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Using <c>HuffmanOnly</c> will force the compressor to do Huffman encoding only, with no
        /// string matching.
        /// </summary>
        HuffmanOnly = 2,
    }
}
