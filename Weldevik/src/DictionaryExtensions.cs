using System;
using System.Collections.Generic;

namespace Weldevik
{
    /// <summary>
    /// Includes a set of helper functions for dictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        // multi-threaded functions added to bcl after .Net 4.0c
        // but added here to simplify intermixing for use

        /// <summary>
        /// Attempts to add <paramref name="value"/> with the specified <paramref name="key"/>. 
        /// If the key already exists, the value is updated using the <paramref name="updateValueFactory"/> function.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys in the dictionary.</typeparam>
        /// <typeparam name="TValue">The types of the values in the dictionary.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key to be added or whose value is updated.</param>
        /// <param name="addValue">The value to be added to the dictionary.</param>
        /// <param name="updateValueFactory">The function to generate the new value if the key already existing in the dictionary.</param>
        /// <returns>The new value added to the dictionary or that was updated in the dictionary.</returns>
        public static TValue AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));
            Diagnostics.Checks.CheckArgNotNull(updateValueFactory, nameof(updateValueFactory));

            // The lookup and the write are separate steps, so another thread can change the
            // dictionary in between; callers must lock if it is shared.
            if (!dictionary.TryGetValue(key, out TValue? value))
            {
                dictionary.Add(key, addValue);
                return addValue;
            }
            else
            {
                // The factory sees the current value and its result replaces it.
                TValue updateValue = updateValueFactory(key, value);
                dictionary[key] = updateValue;
                return updateValue;
            }
        }

        /// <summary>
        /// Attempts to add the value generated from <paramref name="addValueFactory"/> with the specified <paramref name="key"/>. 
        /// If the key already exists, the value is updated using the <paramref name="updateValueFactory"/> function.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys in the dictionary.</typeparam>
        /// <typeparam name="TValue">The types of the values in the dictionary.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key to be added or whose value is updated.</param>
        /// <param name="addValueFactory">The function to generate the new value if the key does not exist.</param>
        /// <param name="updateValueFactory">The function to generate the new value if the key already existing in the dictionary.</param>
        /// <returns>The new value added to the dictionary or that was updated in the dictionary.</returns>
        public static TValue AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));
            Diagnostics.Checks.CheckArgNotNull(addValueFactory, nameof(addValueFactory));
            Diagnostics.Checks.CheckArgNotNull(updateValueFactory, nameof(updateValueFactory));

            if (!dictionary.TryGetValue(key, out TValue? value))
            {
                // The add factory runs only when the key is missing, so it can be expensive or
                // have side effects.
                var addValue = addValueFactory(key);
                dictionary.Add(key, addValue);
                return addValue;
            }
            else
            {
                var updateValue = updateValueFactory(key, value);
                dictionary[key] = updateValue;
                return updateValue;
            }
        }

        /// <summary>
        /// If the <paramref name="key"/> <b>does not</b> already exist in the <paramref name="dictionary"/>,
        /// the <paramref name="value"/> will be added to the <paramref name="dictionary"/> an returned;
        /// otherwise the current <paramref name="dictionary"/>'s value for <paramref name="key"/> is returned.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));

            // The given value is ignored when the key exists, and the stored value is returned
            // unchanged.
            if (dictionary.TryGetValue(key, out TValue? old))
            {
                return old;
            }
            else
            {
                dictionary.Add(key, value);
                return value;
            }
        }

        /// <summary>
        /// If the <paramref name="key"/> <b>does not</b> already exist in the <paramref name="dictionary"/>,
        /// the value will be generated from the <paramref name="valueFactory"/>, added to the <paramref name="dictionary"/> an returned;
        /// otherwise the current <paramref name="dictionary"/>'s value for <paramref name="key"/> is returned.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys in the dictionary.</typeparam>
        /// <typeparam name="TValue">The types of the values in the dictionary.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="valueFactory">The function to generate the new value.</param>
        /// <returns>The <paramref name="dictionary"/>'s new or existing value for the <paramref name="key"/>.</returns>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));
            Diagnostics.Checks.CheckArgNotNull(valueFactory, nameof(valueFactory));

            // The factory is not called for an existing key.
            if (dictionary.TryGetValue(key, out TValue? old))
            {
                return old;
            }
            else
            {
                var value = valueFactory(key);
                dictionary.Add(key, value);
                return value;
            }
        }

        /// <summary>
        /// Adds a value to the specified dictionary and returns true if the value doesn't exist in the dictionary; if the value exists in the dictionary,
        /// nothing is changed and false is returned.
        /// </summary>
        /// <typeparam name="TKey">The types of the keys in the dictionary.</typeparam>
        /// <typeparam name="TValue">The values of the keys in the dictionary.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the value doesn't exist in the dictionary and it was added.</returns>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));

            // ContainsKey followed by Add is two steps and is not atomic.
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Attempts to remove and return the key and value of type <see cref="KeyValuePair{TKey,TValue}"/> from the <paramref name="dictionary"/>.
        /// </summary>
        /// <typeparam name="TKey">The types of the keys in the dictionary.</typeparam>
        /// <typeparam name="TValue">The values of the keys in the dictionary.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value; <c>null</c> if no key and value were removed.</param>
        /// <returns>True if the key and value were removed; otherwise false.</returns>
        public static bool TryRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, out TValue? value)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));

            // On failure value is set to default(TValue) by TryGetValue.
            if (dictionary.TryGetValue(key, out value))
            {
                dictionary.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the existing value for the specified <paramref name="key"/> with  a 
        /// <paramref name="comparisonValue"/>, and if they are equal, updates the 
        /// <paramref name="key"/> with a <paramref name="newValue"/>.
        /// </summary>
        /// <typeparam name="TKey">The types of the keys in the dictionary.</typeparam>
        /// <typeparam name="TValue">The values of the keys in the dictionary.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key whose values is compared with <paramref name="comparisonValue"/> and
        /// possibly replaced.</param>
        /// <param name="newValue">The value that replaced the value of the key that has the specified value.</param>
        /// <param name="comparisonValue">The value that is compared to the value of the key.</param>
        /// <returns>
        /// True if the comparisonValue was equal to the replaced value; otherwise false.
        /// </returns>
        public static bool TryUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue newValue, TValue comparisonValue)
        {
            Diagnostics.Checks.CheckArgNotNull(dictionary, nameof(dictionary));

            // The update happens only when the key exists and its value is equal to
            // comparisonValue under the default equality comparer.
            if (dictionary.TryGetValue(key, out TValue? existingValue) && EqualityComparer<TValue>.Default.Equals(existingValue, comparisonValue))
            {
                dictionary[key] = newValue;
                return true;
            }

            return false;
        }
    }
}
