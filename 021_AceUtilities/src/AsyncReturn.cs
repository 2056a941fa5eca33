/*
 * Declares callback signatures that deliver an error and, optionally, a typed result.
 */
using System;

namespace Ace.Utilities
{  
  public delegate void AsyncReturn( Exception error );  
  public delegate void AsyncReturn<TReturnType>( TReturnType result, Exception error );
}
