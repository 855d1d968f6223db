/*
 * Visits every index tuple of an array of any rank and any lower bounds in row-major order, with
 * the last dimension changing fastest, and passes the array plus one reused index buffer to the
 * callback. The buffer is changed in place between calls, so a callback that keeps indices must
 * copy them. The walker holds its position, so after one full Execute a later Execute on the same
 * instance makes no calls.
 */
using System;

namespace Weldevik.Serialization.Utils
{
    internal class ArrayWalker
    {
        private readonly Array _array;
        private readonly int[] _indices;

        private bool _complete;

        public ArrayWalker(Array array)
        {
            _array = array;
            _indices = new int[array.Rank];

            int totalLength = 1;

            for (int i = 0; i < array.Rank; i++)
            {
                _indices[i] = array.GetLowerBound(i);
                totalLength *= array.GetLength(i);
            }

            // The last index starts one below its lower bound so that the first increment lands on
            // the first element: a 2x3 zero-based array starts at [0,-1] and first yields [0,0].
            _indices[_indices.Length - 1]--;
            // Any zero-length dimension makes the product 0, so no callback runs.
            _complete = totalLength == 0;
        }

        public void Execute(Action<Array, int[]> callback)
        {
            while (MoveNext())
            {
                callback(_array, _indices);
            }
        }

        private bool MoveNext()
        {
            if (_complete)
            {
                return false;
            }

            IncArray();

            return !_complete;
        }

        private void IncArray()
        {
            int rank = _array.Rank;
            _indices[rank - 1]++;

            for (int dim = rank - 1; dim >= 0; dim--)
            {
                // Carry step: in a 2x3 array, [0,2] becomes [0,3], which passes upper bound 2, so
                // it is reset to [0,0] and dimension 0 is bumped to give [1,0].
                if (_indices[dim] > _array.GetUpperBound(dim))
                {
                    // Overflowing the first dimension means every position has been visited.
                    if (dim == 0)
                    {
                        _complete = true;
                        return;
                    }

                    for (int i = dim; i < rank; i++)
                    {
                        _indices[i] = _array.GetLowerBound(i);
                    }

                    _indices[dim - 1]++;
                }
            }
        }
    }
}
