// Stand-in for the developer's shared helper library: only the call the game makes.
public static class ZenmenixLibrary
{
	// Every whole number from min to max inclusive, once each, in random order.
	public static int[] GetRandomDifferentNumbers(int min, int max) {
		int[] numbers = new int[max < min ? 0 : max - min + 1];
		for(int i = 0; i < numbers.Length; i++) numbers[i] = min + i;
		for(int i = numbers.Length - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			int t = numbers[i]; numbers[i] = numbers[j]; numbers[j] = t;
		}
		return numbers;
	}
}
