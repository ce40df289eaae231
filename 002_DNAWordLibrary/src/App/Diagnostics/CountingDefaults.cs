/*
 * Builds one shared int-to-int function when the type initializes, by fixing the first two
 * arguments of a curried stepper.
 */
namespace App.Diagnostics
{
static class CountingDefaults {
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<int,int> IntegerSqrt;
    internal static int CurrentCount;
    static CountingDefaults() {
        Microsoft.FSharp.Core.FSharpFunc<int,Microsoft.FSharp.Core.FSharpFunc<int,Microsoft.FSharp.Core.FSharpFunc<int,int>>> stepper=new ExpCount.SqrtStepper();
        // InvokeFast supplies 1, then 0, and leaves the last int argument open.
        IntegerSqrt=Microsoft.FSharp.Core.FSharpFunc<int,int>.InvokeFast(stepper, 1, 0);
    }
}
}
