using System;

namespace Weldevik.Internal;

/// <summary>
/// Provides utility methods to walk a System.Array instance.
/// </summary>
internal class ArrayWalker
{
	private readonly Array	_array;
	private readonly int[]	_indices;
	private bool			_complete;

	/// <summary>
	/// The constructor of ArrayWalker.
	/// </summary>
	/// <param name="array">The specified System.Array instance.</param>
	public ArrayWalker(Array array)
	{
		// Walks indices in row-major order, the last dimension fastest, honouring non-zero lower
		// bounds.
		_array = array;
		_indices = new int[array.Rank];

		int count = 1;
		for (int i = 0; i < array.Rank; i++)
		{
			// A product of zero lengths means at least one dimension is empty and nothing is
			// visited.
			_indices[i] = array.GetLowerBound(i);
			count *= array.GetLength(i);
		}

		// The following operation is an optimization to the MoveNext method. 
		// Decrement the last index.
		_indices[_indices.Length - 1]--;

		// Setting the last index one below its lower bound lets the first MoveNext land exactly on
		// the first element.
		if (count == 0)
		{
			// There is an empty dimension.
			_complete = true;
		}
	}

	/// <summary>
	/// Executes a specified callback function for each element of the specified array.
	/// </summary>
	/// <param name="callback">The callback function to be executed for each Array element.</param>
	public void Execute(Action<Array, int[]> callback)
	{
		while (true)
		{
			bool hasMoveNext = MoveNext();
			if (!hasMoveNext) break;

			// The callback receives the live index array, which changes on the next step; copy it
			// if it must be kept.
			callback(_array, _indices);
		}
	}

	/// <summary>
	/// Advances the internal index of the 
	/// ArrayWalker to the next element of the Array, and returns a value indicating whether the enumerator was advanced successfully.
	/// </summary>
	/// <returns>true if the enumerator successfully advanced to the next element; false if the enumerator has passed the end of the Array.</returns>
	private bool MoveNext()
	{
		if (_complete) return false;

		IncArray();
		return !_complete;
	}

	private void IncArray()
	{
		int rank = _array.Rank;

		// Increment the last index.
		_indices[rank - 1]++;

		// Carries overflow leftwards like an odometer; e.g. for a 2x3 array, index [0,3] becomes
		// [1,0].
		for (int i = rank - 1; i >= 0; i--)
		{
			if (_indices[i] > _array.GetUpperBound(i))
			{
				// Overflow of the first dimension means every element has been visited.
				if (i == 0)
				{
					_complete = true;
					break;
				}

				for (int j = i; j < rank; j++)
				{
					_indices[j] = _array.GetLowerBound(j);
				}

				_indices[i - 1]++;
			}
		}
	}
}
