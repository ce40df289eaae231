/*
 * Supplies two kinds of F# function object for the Rectangulate module. ClosureState is a
 * two-argument closure that holds a scale and captured values; each call returns a triple whose
 * first two parts are linear combinations of the form scale times a captured value plus the call's
 * weight times an element of the argument tuple. The Arity markers form a chain of F# type
 * functions rooted at Arity0Marker. Each Specialize call fixes one more type argument and returns
 * the next marker, which keeps links to the root and to every earlier level. The twelfth call,
 * made on Arity11Marker, builds a ClosureChainOne from the whole chain.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;


public static partial class Rectangulate
{
    internal partial class ClosureState<c, g, n, e, d, l, f, h, i, p, m, k, j, o> : FSharpFunc<g, Tuple<h, i, p>, Tuple<n, m, int>>
    {
        /// <summary>
        /// Fast path for the two-argument closure: weight and tuple arrive together rather than one
        /// curried call at a time. Multiplication and addition go through the LanguagePrimitives
        /// dynamic helpers, so the operators for each type combination are found when the call
        /// runs, not at compile time. Integer example: Scale 2, CapturedFirst 3, CapturedSecond 1,
        /// weight 4 and tuple (5, 10, _) give (2*3 + 4*5, 2*1 + 4*10, 0) = (26, 42, 0).
        /// </summary>
        public override Tuple<n, m, int> Invoke(g weight, Tuple<h, i, p> tupledArg)
        {
            // Scale times the first captured value, with types c and d producing e.
            e scaledFirst = LanguagePrimitives.MultiplyDynamic<c, d, e>(this.Scale, this.CapturedFirst);
            // The weight scales the tuple's first element; this product is added to scaledFirst on
            // the next line to form the first result component.
            f weightedFirst = LanguagePrimitives.MultiplyDynamic<g, h, f>(weight, tupledArg.Item1);
            n first = LanguagePrimitives.AdditionDynamic<e, f, n>(scaledFirst, weightedFirst);
            // The second component repeats the pattern with CapturedSecond and Item2, using its
            // own type parameters so its result type m can differ from n.
            k scaledSecond = LanguagePrimitives.MultiplyDynamic<c, l, k>(this.Scale, this.CapturedSecond);
            j weightedSecond = LanguagePrimitives.MultiplyDynamic<g, i, j>(weight, tupledArg.Item2);
            // The third slot of the result is the integer 0 whatever the inputs are.
            return new Tuple<n, m, int>(first, LanguagePrimitives.AdditionDynamic<k, j, m>(scaledSecond, weightedSecond), 0x0);
        }
    }
    /// <summary>
    /// Start of the chain with no state of its own: call Specialize on it, then on each marker
    /// returned in turn.
    /// </summary>
    [Serializable]
    internal class Arity0Marker : FSharpTypeFunc
    {
        /// <summary>
        /// Parameterless; later levels only need this instance's identity, which they keep in their
        /// Root field.
        /// </summary>
        internal Arity0Marker() { }
        /// <summary>
        /// Fixes the first type argument c, and the new Arity1Marker receives this instance as its
        /// root.
        /// </summary>
        public override object Specialize<c>()
        {
            return new Arity1Marker<c>(this);
        }
    }
    /// <summary>
    /// Marker after one type argument; its only link is the root.
    /// </summary>
    [Serializable]
    internal class Arity1Marker<c> : FSharpTypeFunc
    {
        /// <summary>
        /// DebuggerBrowsableState.Never hides this link from debugger variable windows, as it does
        /// for every Root and Level field in the markers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        /// <summary>
        /// DebuggerNonUserCode lets the debugger step over this plumbing; it marks every
        /// constructor and Specialize from Arity1Marker through Arity11Marker.
        /// </summary>
        [DebuggerNonUserCode]
        internal Arity1Marker(Arity0Marker root)
        {
            this.Root = root;
        }
        
        /// <summary>
        /// Adds the second type argument d and hands on both the root and this marker, so the new
        /// level links to every level before it.
        /// </summary>
        [DebuggerNonUserCode]
        public override object Specialize<d>()
        {
            return new Arity2Marker<c, d>(this.Root, this);
        }
    }
    /// <summary>
    /// Level two: two type arguments fixed, with links to the root and to the level-one marker.
    /// </summary>
    [Serializable]
    internal class Arity2Marker<c, d> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        /// <summary>
        /// Typed Arity1Marker&lt;c&gt;, sharing this marker's first type argument, so each link
        /// names exactly the prefix of type arguments that its level had fixed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        /// <summary>
        /// Stores the links as given; the only caller here is Arity1Marker.Specialize, which passes
        /// its own root and itself.
        /// </summary>
        [DebuggerNonUserCode]
        internal Arity2Marker(Arity0Marker root, Arity1Marker<c> level1)
        {
            this.Root = root;
            this.Level1 = level1;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<e>()
        {
            return new Arity3Marker<c, d, e>(this.Root, this.Level1, this);
        }
    }
    /// <summary>
    /// Level three has the same shape as the others: Root plus one field for each earlier level.
    /// </summary>
    [Serializable]
    internal class Arity3Marker<c, d, e> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        /// <summary>
        /// Level2 shares the first two type arguments c and d, so the typed links line up level by
        /// level.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerNonUserCode]
        internal Arity3Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<f>()
        {
            return new Arity4Marker<c, d, e, f>(this.Root, this.Level1, this.Level2, this);
        }
    }
    /// <summary>
    /// Level four: type arguments c, d, e and f fixed.
    /// </summary>
    [Serializable]
    internal class Arity4Marker<c, d, e, f> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerNonUserCode]
        internal Arity4Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<g>()
        {
            return new Arity5Marker<c, d, e, f, g>(this.Root, this.Level1, this.Level2, this.Level3, this);
        }
    }
    /// <summary>
    /// Level five: five type arguments fixed, with four Level links plus Root.
    /// </summary>
    [Serializable]
    internal class Arity5Marker<c, d, e, f, g> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerNonUserCode]
        internal Arity5Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<h>()
        {
            return new Arity6Marker<c, d, e, f, g, h>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this);
        }
    }
    /// <summary>
    /// Level six: six type arguments fixed.
    /// </summary>
    [Serializable]
    internal class Arity6Marker<c, d, e, f, g, h> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity5Marker<c, d, e, f, g> Level5;

        [DebuggerNonUserCode]
        internal Arity6Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4, Arity5Marker<c, d, e, f, g> level5)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
            this.Level5 = level5;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<i>()
        {
            return new Arity7Marker<c, d, e, f, g, h, i>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this.Level5, this);
        }
    }
    /// <summary>
    /// Level seven: seven type arguments fixed.
    /// </summary>
    [Serializable]
    internal class Arity7Marker<c, d, e, f, g, h, i> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity5Marker<c, d, e, f, g> Level5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity6Marker<c, d, e, f, g, h> Level6;

        [DebuggerNonUserCode]
        internal Arity7Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4, Arity5Marker<c, d, e, f, g> level5, Arity6Marker<c, d, e, f, g, h> level6)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
            this.Level5 = level5;
            this.Level6 = level6;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<j>()
        {
            return new Arity8Marker<c, d, e, f, g, h, i, j>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this.Level5, this.Level6, this);
        }
    }
    /// <summary>
    /// Level eight: eight type arguments fixed.
    /// </summary>
    [Serializable]
    internal class Arity8Marker<c, d, e, f, g, h, i, j> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity5Marker<c, d, e, f, g> Level5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity6Marker<c, d, e, f, g, h> Level6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity7Marker<c, d, e, f, g, h, i> Level7;

        [DebuggerNonUserCode]
        internal Arity8Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4, Arity5Marker<c, d, e, f, g> level5, Arity6Marker<c, d, e, f, g, h> level6, Arity7Marker<c, d, e, f, g, h, i> level7)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
            this.Level5 = level5;
            this.Level6 = level6;
            this.Level7 = level7;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<k>()
        {
            return new Arity9Marker<c, d, e, f, g, h, i, j, k>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this.Level5, this.Level6, this.Level7, this);
        }
    }
    /// <summary>
    /// Level nine: nine type arguments fixed.
    /// </summary>
    [Serializable]
    internal class Arity9Marker<c, d, e, f, g, h, i, j, k> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity5Marker<c, d, e, f, g> Level5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity6Marker<c, d, e, f, g, h> Level6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity7Marker<c, d, e, f, g, h, i> Level7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity8Marker<c, d, e, f, g, h, i, j> Level8;

        [DebuggerNonUserCode]
        internal Arity9Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4, Arity5Marker<c, d, e, f, g> level5, Arity6Marker<c, d, e, f, g, h> level6, Arity7Marker<c, d, e, f, g, h, i> level7, Arity8Marker<c, d, e, f, g, h, i, j> level8)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
            this.Level5 = level5;
            this.Level6 = level6;
            this.Level7 = level7;
            this.Level8 = level8;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<l>()
        {
            return new Arity10Marker<c, d, e, f, g, h, i, j, k, l>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this.Level5, this.Level6, this.Level7, this.Level8, this);
        }
    }
    /// <summary>
    /// Level ten: ten type arguments fixed.
    /// </summary>
    [Serializable]
    internal class Arity10Marker<c, d, e, f, g, h, i, j, k, l> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity5Marker<c, d, e, f, g> Level5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity6Marker<c, d, e, f, g, h> Level6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity7Marker<c, d, e, f, g, h, i> Level7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity8Marker<c, d, e, f, g, h, i, j> Level8;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity9Marker<c, d, e, f, g, h, i, j, k> Level9;

        [DebuggerNonUserCode]
        internal Arity10Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4, Arity5Marker<c, d, e, f, g> level5, Arity6Marker<c, d, e, f, g, h> level6, Arity7Marker<c, d, e, f, g, h, i> level7, Arity8Marker<c, d, e, f, g, h, i, j> level8, Arity9Marker<c, d, e, f, g, h, i, j, k> level9)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
            this.Level5 = level5;
            this.Level6 = level6;
            this.Level7 = level7;
            this.Level8 = level8;
            this.Level9 = level9;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<m>()
        {
            return new Arity11Marker<c, d, e, f, g, h, i, j, k, l, m>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this.Level5, this.Level6, this.Level7, this.Level8, this.Level9, this);
        }
    }
    /// <summary>
    /// Level eleven: eleven type arguments fixed, with links to the root and to levels one through
    /// ten.
    /// </summary>
    [Serializable]
    internal class Arity11Marker<c, d, e, f, g, h, i, j, k, l, m> : FSharpTypeFunc
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity0Marker Root;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity1Marker<c> Level1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity2Marker<c, d> Level2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity3Marker<c, d, e> Level3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity4Marker<c, d, e, f> Level4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity5Marker<c, d, e, f, g> Level5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity6Marker<c, d, e, f, g, h> Level6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity7Marker<c, d, e, f, g, h, i> Level7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity8Marker<c, d, e, f, g, h, i, j> Level8;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity9Marker<c, d, e, f, g, h, i, j, k> Level9;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Arity10Marker<c, d, e, f, g, h, i, j, k, l> Level10;

        [DebuggerNonUserCode]
        internal Arity11Marker(Arity0Marker root, Arity1Marker<c> level1, Arity2Marker<c, d> level2, Arity3Marker<c, d, e> level3, Arity4Marker<c, d, e, f> level4, Arity5Marker<c, d, e, f, g> level5, Arity6Marker<c, d, e, f, g, h> level6, Arity7Marker<c, d, e, f, g, h, i> level7, Arity8Marker<c, d, e, f, g, h, i, j> level8, Arity9Marker<c, d, e, f, g, h, i, j, k> level9, Arity10Marker<c, d, e, f, g, h, i, j, k, l> level10)
        {
            this.Root = root;
            this.Level1 = level1;
            this.Level2 = level2;
            this.Level3 = level3;
            this.Level4 = level4;
            this.Level5 = level5;
            this.Level6 = level6;
            this.Level7 = level7;
            this.Level8 = level8;
            this.Level9 = level9;
            this.Level10 = level10;
        }
        
        [DebuggerNonUserCode]
        public override object Specialize<n>()
        {
            return new ClosureChainOne<c, d, e, f, g, h, i, j, k, l, m, n>(this.Root, this.Level1, this.Level2, this.Level3, this.Level4, this.Level5, this.Level6, this.Level7, this.Level8, this.Level9, this.Level10, this);
        }
    }
}

// the other half of ClosureState, moved here from Rectangulate.SplitLineClosures.cs (out of the build with this file)
public static partial class Rectangulate
{
    [Serializable]
    internal partial class ClosureState<c, g, n, e, d, l, f, h, i, p, m, k, j, o> : OptimizedClosures.FSharpFunc<g, System.Tuple<h, i, p>, System.Tuple<n, m, int>>
    {
        /// <summary>
        /// The multiplier Invoke applies to both CapturedFirst and CapturedSecond, so type c must
        /// pair with both d and l under the dynamic multiply.
        /// </summary>
        public c Scale;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public d CapturedFirst;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public l CapturedSecond;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public o CapturedThird;

        /// <summary>
        /// Fills all four captured fields once, so every later Invoke on the same instance uses the
        /// same scale and captured values.
        /// </summary>
        internal ClosureState(c Scale, d CapturedFirst, l CapturedSecond, o CapturedThird)
        {
            this.Scale = Scale;
            this.CapturedFirst = CapturedFirst;
            this.CapturedSecond = CapturedSecond;
            this.CapturedThird = CapturedThird;
        }
    }
}
