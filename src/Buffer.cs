using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


/// <summary>
/// Buffer whose capacity is fixed. This prevents it from never expiring or washing out.
/// </summary>
public class Buffer<T> : Queue<T> {

	// Capacity used to reject max size at runtime.
	int? maxCapacity { get; set; }

	public Buffer() {
		maxCapacity = null;
	}

	public Buffer(int capacity) {
		maxCapacity= capacity;
	}

	public void Add(T newElement) {

		// Without a capacity, Count never equals null, so the buffer grows without limit. With
		// capacity 3, adding a fourth item drops the oldest.
		if(Count == maxCapacity) {
			Dequeue();
		}
		Enqueue(newElement);
	}

	public string GetAllAsString() {
		StringBuilder sb = new StringBuilder();
		// Newest first: items 1, 2, 3 give "|3|2|1".
		foreach(T element in this.ToArray().Reverse()) {
			sb.Append("|");
			sb.Append(element.ToString());
		}
		return sb.ToString();
	}
}
