using System.Runtime.CompilerServices;

// The tests read the fracture's pieces (FracturePiece is internal) to check their geometry.
[assembly: InternalsVisibleTo("Game.Tests")]
