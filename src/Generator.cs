/*
 * Generates a random 9 by 9 board of colour numbers built from one-colour groups laid across
 * neighbouring columns. Make splits the 81 cells into numTouch group sizes and places them longest
 * first. For each it calls GenerateColorSegment, which works on a copy of the board, drops one
 * piece per column from left to right through RenderSegment, and commits the copy only if every
 * piece fits. The static board and per-column vacancy counts are shared by all helpers, and Make
 * rebuilds both on each call. Cells left empty are counted in lastHoleCnt and, unless perfect is
 * true, filled with colours unlike their neighbours.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;


public static class Generator
{
    // 좌측 하단이 0,0 이 되도록 하는 인덱스 변환을 사용한다.
    public static int SX = 9;
    /// <summary>
    /// Cell (x, y) is at index x * SY + y, so each column is a block of SY bytes with row 0 at the
    /// bottom.
    /// </summary>
    public static int SY = 9;
    /// <summary>
    /// Computed once from the initial SX and SY; changing those later does not update it.
    /// </summary>
    public static int SXY = SX * SY;

    static byte[] board;    // 0은 비어있는 칸
    /// <summary>
    /// Empty-cell count per column, brought in step with whichever board is being edited through
    /// UpdateVacancy.
    /// </summary>
    static int[] vacancy;
    /// <summary>
    /// Number of cells that the last Make left without a group, whether or not they were then
    /// filled.
    /// </summary>
    public static int lastHoleCnt;

    /// <summary>
    /// Fisher-Yates shuffle in place. Random.Range with int bounds excludes the upper bound, so cnt
    /// + 1 lets an element stay where it is.
    /// </summary>
    static void Randomize(int[] source)
    {
        var cnt = source.Length;
        while (cnt > 1)
        {
            cnt--;
            int chosen = UnityEngine.Random.Range(0, cnt + 1);
            int val = source[chosen];
            source[chosen] = source[cnt];
            source[cnt] = val;
        }
    }

    static void UpdateVacancy(byte[] _board)
    {
        for (int x = 0; x < SX; x++)
        {
            vacancy[x] = 0;

            for (int y = 0; y < SY; y++)
                if (_board[x * SY + y] == 0)
                    vacancy[x]++;
        }
    }

    // 한 컬럼의 r0 위치부터 rCnt 칸을 원하는 색으로 채운다.
    // 같은 컬럼의 아래 칸이나 오른쪽 컬럼에 같은 색이 인접하지 않도록 한다.
    // 적절한 위치가 없으면 false 반환.
    static bool RenderSegment(byte[] _board, int col, int r0, int rCnt, byte color)
    {
        // Columns here fill from the bottom up with no gaps, so rows below SY - vacancy[col] are
        // occupied. The checks reject a run that overflows the column or its free space, or that
        // would sit against its own colour. After the push, the cell now at r0 ends up directly
        // above the run, and the cell at r0 - 1 lies directly below it.
        Debugger.Assert(r0 + rCnt <= SY);
        Debugger.Assert(rCnt <= vacancy[col]);
        if (r0 + rCnt > SY) return false;
        if (rCnt > vacancy[col]) return false;
        if (_board[col * SY + r0] == color) return false;
        if (r0 > 0 && _board[col * SY + r0 - 1] == color) return false;

        if (col < SX - 1) // 가장자리 아니면
        {
            int nextCol = col + 1;

            // Only the column to the right is checked for the same colour, across the rows the run
            // will cover.
            for (int r = r0; r < r0 + rCnt; r++)
            {
                if (_board[nextCol * SY + r] == color)
                    return false;
            }
        }

        // 가장 밑 (r0) 에 다른 색이 있다면 그것을 위로 올린다.
        if (_board[col * SY + r0] != 0)
        {
            // Example: a column with rows 0-3 filled (vacancy 5), r0 = 2 and rCnt = 3. Rows 3 and
            // 2 move to 6 and 5, top first so nothing is overwritten, and then rows 2-4 take the
            // colour. Because rCnt is at most the vacancy, the highest move stays inside the
            // column.
            for (int r = SY - vacancy[col] - 1; r >= r0; r--)
            {
                int idx = col * SY + r;

                if (_board[idx] != 0)
                {
                    _board[idx + rCnt] = _board[idx];
                    _board[idx] = 0;
                }
            }
        }

        for (int r = r0; r < r0 + rCnt; r++)
        {
            int idx = col * SY + r;
            _board[idx] = color;
        }

        return true;
    }

    /// <summary>
    /// Sums free cells from col rightward, stopping at the first full column, which gives the room
    /// a group starting at col could spread into. For vacancies 0, 3, 2, 0 and starting at column
    /// 1, it gives 5. col = SX is treated as the last column.
    /// </summary>
    static int GetVacancyRoomAfter(int col)
    {
        if (col == SX) col = SX - 1;
        Debugger.Assert(col >= 0 && col < SX, col.ToString());

        int room = 0;
        for (int c = col; c < SX; c++)
        {
            if (vacancy[c] == 0) break;
            room += vacancy[c];
        }
        return room;
    }

    /// <summary>
    /// Smallest vacancy from col to the right edge, that is, the tallest stack there; SY when col
    /// is past the edge.
    /// </summary>
    static int GetLowestVacant(int col)
    {
        int minVal = SY;

        for (int c = col; c < SX; c++)
            if (vacancy[c] < minVal)
                minVal = vacancy[c];

        return minVal;
    }

    /// <summary>
    /// Leftmost column with the most free cells; 0 when every column is full.
    /// </summary>
    static int GetMaxVacantCol()
    {
        int maxVal = 0;
        var maxCol = 0;

        for (int c = 0; c < SX; c++)
            if (vacancy[c] > maxVal)
            {
                maxVal = vacancy[c];
                maxCol = c;
            }

        return maxCol;
    }

    // 세그먼트의 시작 인덱스를 리턴. 음수이면 끼워넣기 실패.
    static int GenerateColorSegment(byte color, int segLen)
    {
        int startCol = -1;
        int startRow = -1;

        // Starts at the emptiest column; if the room from there is too small, it falls back to the
        // first column from 1 onward that has enough.
        var maxVacantCol = GetMaxVacantCol();

        if (GetVacancyRoomAfter(maxVacantCol) < segLen)
        {
            maxVacantCol = -1;

            // col = 0 은 건드리지 않는다. (레벨 난이도가 비정상적으로 쉬워짐)
            for (int c = 1; c < SX; c++)
                if (GetVacancyRoomAfter(c) >= segLen)
                {
                    maxVacantCol = c;
                    break;
                }

            if (maxVacantCol == -1)
            {
                return -1;
            }
        }

        startCol = maxVacantCol;
        // All pieces go onto a copy, so a failure part-way leaves board unchanged.
        var tempBoard = new byte[SXY];
        Array.Copy(board, 0, tempBoard, 0, SXY);

        // vacantLow..vacantHigh is the row band the next piece must reach in order to touch the
        // previous one; for the first piece it spans the column's filled height.
        var vacantLow = 0;
        var vacantHigh = SY - vacancy[maxVacantCol];

        while (true)
        {
            #region 길이 조정

            var minSegLen = 1;
            // Room in the columns after this one, minus what is left to place; when it is
            // negative, this column must take the shortfall. Example: with 7 cells left and 4 free
            // to the right, otherRoom = -3, so at least 3 go here.
            var otherRoom = GetVacancyRoomAfter(startCol + 1) - segLen;
            if (otherRoom < 0)
                minSegLen = -otherRoom;

            // At most vacancy - 1, which leaves one cell free in the column. It is capped at 3
            // when the columns ahead have more than twice the needed room, which spreads the group
            // sideways.
            var maxSegLen = Mathf.Min(vacancy[startCol] - 1, segLen);

            if (otherRoom > segLen * 2)
            {
                maxSegLen = Mathf.Min(3, maxSegLen);
            }

            // The last column has to take everything that is left.
            if (startCol == SX - 1)
            {
                minSegLen = segLen;
                maxSegLen = segLen;
            }

            // Random.Range(int, int) excludes the upper bound, so this picks from minSegLen to
            // maxSegLen - 1, or exactly minSegLen when both are equal.
            var segmentLen = UnityEngine.Random.Range(minSegLen, maxSegLen);

            #endregion

            #region 출력 위치 조정

            int y0;

            // The piece's rows must overlap the band, and its start cannot lie above the column's
            // current stack, which keeps the column free of gaps.
            y0 = UnityEngine.Random.Range(
                Mathf.Max(vacantLow - segmentLen + 1, 0),
                Mathf.Clamp(vacantHigh - segmentLen + 1, 0, SY - vacancy[startCol]));

            #endregion

            // The first piece's start row is kept for the return value.
            if (startRow == -1)
                startRow = y0;

            // 채움 ( segment 렌더링 ) (지정 컬럼의 벽에 맞닿는 영역에 놓인다.)
            if (RenderSegment(tempBoard, startCol, y0, segmentLen, color) == false)
            {
                // Earlier pieces updated vacancy from tempBoard, so it is rebuilt from the
                // untouched board before failure is reported.
                UpdateVacancy(board);
                return -1;
            }
            UpdateVacancy(tempBoard);


            // 다음 cell
            startCol++;
            segLen -= segmentLen;

            if (segLen == 0) // 충분한.. 채우고 종료.
                break;


            if (startCol == SX)
            {
                Debugger.Assert(segLen == 0);
                break;
            }

            // The next piece must overlap the rows of the one just placed, capped below the top of
            // the tallest column ahead; the swap keeps the band ordered when that cap is lower.
            vacantLow = y0;
            vacantHigh = Mathf.Min(y0 + segmentLen - 1, SY - GetLowestVacant(startCol) - 1);
            if (vacantLow > vacantHigh)
            {
                var temp = vacantLow;
                vacantLow = vacantHigh;
                vacantHigh = temp;
            }
            Debugger.Assert(startCol <= SX, startCol + " ] " + segLen);
            Debugger.Assert(segLen >= 0);
        }

        Array.Copy(tempBoard, 0, board, 0, SXY);
        // Cell index of the first piece's bottom cell, in the column where the group began.
        return maxVacantCol * SY + startRow;
    }

    /// <summary>
    /// Logs the board for debugging, top row first and columns left to right.
    /// </summary>
    static void Print(byte[] board)
    {
        var s = string.Empty;

        for (int y = SY - 1; y >= 0; y--)
        {
            var sr = string.Empty;
            for (int x = 0; x < SX; x++)
            {
                var idx = x * SY + y;
                sr += board[idx] + " ";
            }

            s += sr + "\n";
        }
        UnityEngine.Debug.Log(s);
    }

    // 해당 위치와 인접한 칸과 연결되지 않는 색 찾아서 리턴
    static byte FindDisconnColor(int x, int y, int maxVal)
    {
        // Candidates are colours 1..maxVal minus the four neighbours; an empty neighbour (0)
        // removes nothing.
        var marbles = Enumerable.Range(1, maxVal).ToList();

        if (y < SY - 1)
            marbles.Remove(board[x * SY + y + 1]); // up

        if (y > 0)
            marbles.Remove(board[x * SY + y - 1]); // down

        if (x > 0)
            marbles.Remove(board[(x - 1) * SY + y]); // left

        if (x < SX - 1)
            marbles.Remove(board[(x + 1) * SY + y]); // right

        // When every colour touches a neighbour, a random colour from 1 to maxVal is picked.
        if (marbles.Count == 0)
            return (byte)UnityEngine.Random.Range(1, maxVal + 1);
        return (byte)marbles[UnityEngine.Random.Range(0, marbles.Count)];
    }

    // values 배열 안에 있는 숫자들로 연결되지 않는 색 찾아서 리턴
    static byte FindDisconnColor(int x, int y, int[] values)
    {
        // Works like the overload above, but the candidates come from values, which Make passes
        // already raised by one.
        var marbles = new List<int>(values);

        if (y < SY - 1)
            marbles.Remove(board[x * SY + y + 1]); // up

        if (y > 0)
            marbles.Remove(board[x * SY + y - 1]); // down

        if (x > 0)
            marbles.Remove(board[(x - 1) * SY + y]); // left

        if (x < SX - 1)
            marbles.Remove(board[(x + 1) * SY + y]); // right

        // If every candidate touches a neighbour, any entry of values is picked at random.
        if (marbles.Count == 0)
            return (byte)values[UnityEngine.Random.Range(0, values.Length)];
        return (byte)marbles[UnityEngine.Random.Range(0, marbles.Count)];
    }

    static System.Comparison<int> ascending = (int a, int b) => { return a.CompareTo(b); };
    static System.Comparison<int> descending = (int a, int b) => { return b.CompareTo(a); };

    /// <summary>
    /// Builds a board with colours 1..maxVal; with perfect set, cells no group reached stay at 0.
    /// </summary>
    public static byte[] Make(int maxVal, int numTouch, bool perfect = false)
    {
        Debugger.Assert(maxVal > 0 && numTouch > 0 && numTouch <= 50);

        // 2n개의 값을 [n,2n] 이하로 채움 
        float avgLen = (float)(SXY) / numTouch;

        var lenList = new List<int>();
        // Each pair takes two average runs, so the pairs never pass the board; an odd count's last
        // run gets the rest. For numTouch = 1 no pairs are made and the single run gets all 81
        // cells.
        var pairLen = (int)(2.0f * avgLen);

        for (int i = 0; i < numTouch / 2; i++)
        {
            // Example for numTouch = 4: avgLen = 20.25 and pairLen = 40, a is drawn from 10 to 29,
            // and the pairs sum to 80. The last length then gets the missing 1, for a total of 81.
            var a = UnityEngine.Random.Range(Mathf.Max((int)(avgLen / 2), 2), (int)(avgLen * 1.5f));
            lenList.Add(a);
            lenList.Add(pairLen - a);
        }

        var sum = lenList.Sum();

        // 홀수인 경우 꼭 마지막 원소에 나머지를 준다.
        if (numTouch % 2 == 1)
            lenList.Add(SXY - sum);
        else
            lenList[lenList.Count - 1] += SXY - sum;

        sum = lenList.Sum();
        Debugger.Assert(sum == SXY, "sum is " + sum);
        // Longest groups are placed first, while the board is emptiest.
        lenList.Sort(descending);


        // 진행
        board = new byte[SXY];
        vacancy = Enumerable.Repeat(SY, SX).ToArray();

        var ci = 0;
        // Colours are shuffled once per call and then used in turn. ci is advanced before each
        // use, so with two or more colours the first group takes colors[1].
        var colors = Enumerable.Range(1, maxVal).ToArray();
        Generator.Randomize(colors);

        for (int i = 0; i < lenList.Count; i++)
        {
            // i : 세그먼트 인덱스
            var len = lenList[i];
            ci++;
            ci %= colors.Length;
            var color = colors[ci];

            var shortenBy = 0;
            int segmentStart = -1;
            bool triedNextColor = false;

            // After a failure, one other colour is tried, and then the length is cut by one per
            // attempt. Below 2 cells the group is dropped and its cells stay empty for the hole
            // pass.
            while (len - shortenBy >= 2)
            {
                segmentStart = GenerateColorSegment((byte)color, len - shortenBy);
                if (segmentStart >= 0) break;

                if (triedNextColor == false)
                {
                    triedNextColor = true;
                    ci++;
                    ci %= colors.Length;
                    color = colors[ci];
                }
                else
                    shortenBy++;
            }
        }

        UpdateVacancy(board);

        lastHoleCnt = 0;
        var holeCnt = 0;
        for (int x = 0; x < SX; x++)
        {
            for (int y = 0; y < SY; y++)
            {
                var idx = x * SY + y;

                if (board[idx] == 0)
                {
                    holeCnt++;

                    if (perfect == false)
                        board[idx] = FindDisconnColor(x, y, maxVal); // 옆 칸과 세트가 되는 것을 방지.
                }
            }
        }
        lastHoleCnt = holeCnt;

        return board;
    }

    /// <summary>
    /// Follows the same steps as the other Make, but colours come from values, each raised by one
    /// so that a value of 0 does not become the empty marker. The increment and the shuffle act on
    /// the caller's array itself.
    /// </summary>
    public static byte[] Make(int[] values, int numTouch, bool perfect = false)
    {
        Debugger.Assert(values != null && numTouch > 0 && numTouch <= 50);
        UnityEngine.Debug.Log("Generator.Make _ numTouch:" + numTouch);
        // 2n개의 값을 [n,2n] 이하로 채움 
        float avgLen = (float)(SXY) / numTouch;

        var lenList = new List<int>();
        var pairLen = (int)(2.0f * avgLen);

        for (int i = 0; i < numTouch / 2; i++)
        {
            var a = UnityEngine.Random.Range(Mathf.Max((int)(avgLen / 2), 2), (int)(avgLen * 1.5f));
            lenList.Add(a);
            lenList.Add(pairLen - a);
        }

        var sum = lenList.Sum();

        // 홀수인 경우 꼭 마지막 원소에 나머지를 준다.
        if (numTouch % 2 == 1)
            lenList.Add(SXY - sum);
        else
            lenList[lenList.Count - 1] += SXY - sum;

        sum = lenList.Sum();
        Debugger.Assert(sum == SXY, "sum is " + sum);
        lenList.Sort(descending);


        // 진행
        board = new byte[SXY];
        vacancy = Enumerable.Repeat(SY, SX).ToArray();

        var ci = 0;
        int[] colors = values;
        for (int i = 0; i < colors.Length; i++) colors[i]++;
        Generator.Randomize(colors);

        for (int i = 0; i < lenList.Count; i++)
        {
            // i : 세그먼트 인덱스
            var len = lenList[i];
            ci++;
            ci %= colors.Length;
            var color = colors[ci];

            var shortenBy = 0;
            int segmentStart = -1;
            bool triedNextColor = false;

            while (len - shortenBy >= 2)
            {
                segmentStart = GenerateColorSegment((byte)color, len - shortenBy);
                if (segmentStart >= 0) break;

                if (triedNextColor == false)
                {
                    triedNextColor = true;
                    ci++;
                    ci %= colors.Length;
                    color = colors[ci];
                }
                else
                    shortenBy++;
            }
        }

        UpdateVacancy(board);

        lastHoleCnt = 0;
        var holeCnt = 0;
        for (int x = 0; x < SX; x++)
        {
            for (int y = 0; y < SY; y++)
            {
                var idx = x * SY + y;

                if (board[idx] == 0)
                {
                    holeCnt++;

                    if (perfect == false)
                        board[idx] = FindDisconnColor(x, y, colors); // 옆 칸과 세트가 되는 것을 방지.
                }
            }
        }
        lastHoleCnt = holeCnt;

        return board;
    }
}
