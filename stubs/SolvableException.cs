// Stand-in for CYLATRO.Shared.Exceptions.SolvableException from the maker's shared assembly:
// an exception that carries a title and a description for the user.
using System;

namespace CYLATRO.Shared.Exceptions
{
    public class SolvableException : Exception
    {
        public SolvableException(string title, string description)
            : base(description)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
