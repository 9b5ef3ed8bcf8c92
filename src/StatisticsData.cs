/// <summary>
/// Display order of the statistics rows (MainMenu.InitStats): indices of statisticalDataArray, except
/// 26 total distance, 27 total game time and 28 best score. The first six rows are distances.
/// </summary>
public class StatisticsData {
    public int[] statistics = { 28, 26, 24, 0, 1, 2, 27, 25, 16, 3, 4, 5, 6, 7, 8, 9, 10, 11, 22, 23, 12, 13, 14, 15, 17, 18, 19, 20, 21 };
}
