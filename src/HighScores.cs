/*
 * Keeps per-level race results in static arrays: for each level, a time and medal per car type,
 * plus a ranked Top list of name, time and car. start must run first; it builds a fresh
 * SavedResult per level, and load then fills them from PlayerPrefs if the stored save version
 * matches. newSavedResult records a finished run through checkHighScore, which may insert a Top
 * row and mark it pending until setPendingHighScoreName stores a name. Medal codes run from 0
 * (best) to 3 (none), and unlocking, gold checks and the score all come from the lowest code
 * across cars.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HighScores : MonoBehaviour
{
    public static SavedResult[] savedResults;
    /// <summary>
    /// Stored as SaveVersion; load skips stored data unless it matches, leaving the fresh defaults.
    /// </summary>
    private static int saveVersion = 8;
    public static int CAR_AMOUNT = 5;
    public static int TOP_AMOUNT = 5;
    /// <summary>
    /// Points indexed by a level's best medal code: code 0 gives 1000, 1 gives 500, 2 gives 100 and
    /// 3 (no medal) gives 0.
    /// </summary>
    private static int[] MEDAL_SCORES = new int[]
	{
		1000,
		500,
        100,
        0
	};
    /// <summary>
    /// The single Top row awaiting a name; a later qualifying run overwrites it.
    /// </summary>
    private static CurrentHighScore currentHighScore = new CurrentHighScore();

    /// <summary>
    /// Returns null when no positive time is stored for that car.
    /// </summary>
    public static string getResultAsString(int levelId, int carType)
    {
        float time = getTime(levelId, carType);
        if (time > 0)
        {
            return TimeTools.getTimeAsString(time);
        }
        return null;
    }

    public static string getBestResultAsString(int levelId)
    {
        float time = getBestTime(levelId);

        if (time == 0.0f) return null;

        return TimeTools.getTimeAsString(time);
    }

    /// <summary>
    /// Scans every car's time and skips zeros as empty slots. For example, times 0, 52.3, 48.1, 0,
    /// 0 give 48.1. Returns 0 when all are empty, which getBestResultAsString turns into null.
    /// </summary>
    public static float getBestTime(int levelId)
    {
        SavedResult data = savedResults[levelId];
        // Starts above any real time; gotTime, not this value, decides whether anything was found.
        float time = 10000000.0f;
        bool gotTime = false;
        for (int i = 0; i < CAR_AMOUNT; i++)
        {
            float tempTime = data.times[i];
            if (tempTime != 0.0 && tempTime < time)
            {
                time = tempTime;
                gotTime = true;
            }
        }
        if (!gotTime) return 0;
        return time;
    }

    /// <summary>
    /// True only if every level's best medal is code 0; an empty level list gives true.
    /// </summary>
    public static bool isAllMedalsGold()
    {
        int levelAmount = GameData.getLevelAmount();
        for (int i = 0; i < levelAmount; i++)
        {
            int medal = getBestMedal(i);
            if (medal != 0) return false;
        }
        return true;
    }

    /// <summary>
    /// True when each level has a medal below code 3 on at least one car.
    /// </summary>
    public static bool isAllLevelsPassed()
    {
        int levelAmount = GameData.getLevelAmount();
        for (int i = 0; i < levelAmount; i++)
        {
            int medal = getBestMedal(i);
            if (medal >= 3) return false;
        }
        return true;
    }

    /// <summary>
    /// Gives car 0 medal code 2 on each level without a medal, so getBestMedal drops below 3 and
    /// the next level opens; levels that already have a medal are left alone. This does not call
    /// save.
    /// </summary>
    public static void unlockAllLevels()
    {
        int levelAmount = GameData.getLevelAmount();
        for (int i = 0; i < levelAmount; i++)
        {
            SavedResult data = savedResults[i];
            int medal = getBestMedal(i);
            if (medal == 3)
            {
                data.medals[0] = 2;
            }
        }
    }

    /// <summary>
    /// Sets car 0's medal to code 0 on every level, so getBestMedal returns 0 everywhere; times and
    /// other cars are untouched, and nothing is saved.
    /// </summary>
    public static void makeAllLevelsGold()
    {
        int levelAmount = GameData.getLevelAmount();
        for (int i = 0; i < levelAmount; i++)
        {
            SavedResult data = savedResults[i];
            data.medals[0] = 0;
        }
    }

    /// <summary>
    /// Lowest medal code over all cars, starting from 3 so a level without medals returns 3. For
    /// example, medals 3, 2, 1, 3, 3 give 1.
    /// </summary>
    public static int getBestMedal(int levelId)
    {
        SavedResult data = savedResults[levelId];
        int bestType = 3;
        for (int i = 0; i < CAR_AMOUNT; i++)
        {
            if (data.medals[i] < bestType) bestType = data.medals[i];
        }
        return bestType;
    }

    public static int getMedal(int levelId, int carType)
    {
        SavedResult data = savedResults[levelId];
        return data.medals[carType];
    }

    /// <summary>
    /// Non-positive stored times are reported as 0, the value callers treat as no result.
    /// </summary>
    public static float getTime(int levelId, int carType)
    {
        SavedResult data = savedResults[levelId];
        float time = 0;
        if (data.times[carType] > 0)
        {
            time = data.times[carType];
        }
        Debug.Log("RESULT (" + levelId + "): " + time);
        return time;
    }

    /// <summary>
    /// For example, three levels with best codes 0, 2 and 3 give 1000 + 100 + 0 = 1100.
    /// </summary>
    public static int getPlayerScore()
    {
        int levelAmount = GameData.getLevelAmount();

        int points = 0;

        for (int f = 0; f < levelAmount; f++)
        {
            points += MEDAL_SCORES[getBestMedal(f)];
        }

        return points;
    }

    /// <summary>
    /// After the increment, an id past the last level counts as unlocked; otherwise the answer
    /// depends on whether the given level itself has a medal.
    /// </summary>
    public static bool isNextLevelUnlocked(int levelId)
    {
        ++levelId;
        if (levelId >= GameData.getLevelAmount()) return true;
        int medalType = getBestMedal(levelId - 1);
        if (medalType < 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Level 0 is always open; any other level opens once the level before it has a medal on some
    /// car.
    /// </summary>
    public static bool isLevelUnlocked(int levelId)
    {
        if (levelId == 0) return true;
        int medalType = getBestMedal(levelId - 1);
        if (medalType < 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as isLevelUnlocked.
    /// </summary>
    public static bool isPreviousLevelUnlocked(int levelId)
    {
        if (levelId == 0) return true;
        int medalType = getBestMedal(levelId - 1);
        if (medalType < 3)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Starts at 1 for level 0 and adds one per level with a medal, then caps at the level count.
    /// For example, 4 levels with medals on two of them give 3.
    /// </summary>
    public static int getUnlockedLevelAmount()
    {
        int levelAmount = GameData.getLevelAmount();
        int result = 1;
        for (int i = 0; i < levelAmount; i++)
        {
            int medalType = getBestMedal(i);
            if (medalType < 3)
            {
                result++;
            }
        }
        if (result > levelAmount) result = levelAmount;
        return result;
    }
    
    /// <summary>
    /// Must run before any other call here, because the lookups index savedResults directly.
    /// </summary>
    public static void start()
    {
        int levelAmount = GameData.getLevelAmount();
        savedResults = new SavedResult[levelAmount];
        
        for(int f = 0; f < levelAmount; f++)
        {
            savedResults[f] = new SavedResult();
        }
        load();
    }
    
    /// <summary>
    /// Tries the Top list first, so a fast enough run gets a Top place even when it does not beat
    /// this car's own record. If a non-zero stored time is faster, the record is kept and false is
    /// returned, and save runs only if the Top list changed. An equal or faster time overwrites
    /// time and medal and saves.
    /// </summary>
    public static bool newSavedResult(int id, int carType, float time, int medal, bool isNextLevelOpen)
    {
        bool isNewHighScore = checkHighScore(id, carType, time);

        if (savedResults[id].times[carType] != 0.0f)
        {
            if (savedResults[id].times[carType] < time)
            {
                if (isNewHighScore) save();
                return false;
            }
        }
        bool isFirstUnlock = false;
        // Reports a first unlock only when the caller says the next level was closed and this run
        // earned a medal.
        if (!isNextLevelOpen && medal < 3) isFirstUnlock = true;

        savedResults[id].times[carType] = time;
        savedResults[id].medals[carType] = medal;
        
        save();
        return isFirstUnlock;
    }
    
    public static int getPendingHighScorePosition()
    {
        return currentHighScore.position;
    }
    
    public static bool hasPendingHighScore()
    {
        return currentHighScore.isPending;
    }
    
    /// <summary>
    /// Uses the level and place set by the last qualifying checkHighScore, then clears the pending
    /// flag.
    /// </summary>
    public static void setPendingHighScoreName(String name)
    {
        SavedResult data = savedResults[currentHighScore.levelId];
        data.topNames[currentHighScore.position] = name;
        currentHighScore.isPending = false;
        save();
    }
    
    /// <summary>
    /// Returns the stored array itself, so changes by the caller alter the saved results.
    /// </summary>
    public static float[] getHighScoreTimes(int levelId)
    {
        return savedResults[levelId].topTimes;
    }
    
    public static String[] getHighScoreNames(int levelId)
    {
        return savedResults[levelId].topNames;
    }
    
    public static int[] getHighScoreCars(int levelId)
    {
        return savedResults[levelId].topCars;
    }
    
    /// <summary>
    /// Finds the first place that is empty (0) or not beaten by this run, so an equal time goes
    /// ahead of the existing one. For example, top times 40, 45, 50, 0, 0 and a run of 47 give
    /// place 2. When all five are filled and faster, pos reaches TOP_AMOUNT and nothing is
    /// inserted.
    /// </summary>
    public static bool checkHighScore(int levelId, int carType, float time)
    {
        SavedResult data = savedResults[levelId];
        int pos = 0;
        for(int f = 0; f < TOP_AMOUNT; f++, pos++)
        {
             if(data.topTimes[f] != 0.0f && time > data.topTimes[f])
             {
                 continue;
             }
             break;
        }
        if(pos >= TOP_AMOUNT)
        {
            currentHighScore.isPending = false;
            return false;
        }

        insertHighScore(data, carType, time, pos);
        
        currentHighScore.isPending = true;
        currentHighScore.position = pos;
        currentHighScore.levelId = levelId;
        
        return true;
    }
    
    /// <summary>
    /// Shifts rows from the bottom up, so each row moves down one place before it is overwritten
    /// and the last row drops off. The new row gets an empty name for setPendingHighScoreName to
    /// fill.
    /// </summary>
    public static void insertHighScore(SavedResult data, int carType, float time, int pos)
    {
        for (int f = TOP_AMOUNT - 1; f > pos; f--)
        {
            copyHighScore(data, f - 1, f);
        }
        data.topTimes[pos] = time;
        data.topCars[pos] = carType;
        data.topNames[pos] = String.Empty;
        Debug.Log("NEW HIGHSCORE, place:" + pos + " time:" + time + " car:" + carType);
    }
    
    public static void copyHighScore(SavedResult data, int from, int to)
    {
        data.topTimes[to] = data.topTimes[from];
        data.topNames[to] = data.topNames[from];
        data.topCars[to] = data.topCars[from];
    }
    
    /// <summary>
    /// Writes values under sequential keys. For each level it writes CAR_AMOUNT pairs of time and
    /// medal, then TOP_AMOUNT triples of name, time and car, so each level uses 2*5 + 3*5 = 25
    /// keys. A key depends only on position, so load must read in exactly this order, and a changed
    /// layout or amount needs a new saveVersion.
    /// </summary>
    public static void save()
    {
        PlayerPrefs.SetInt("SaveVersion", saveVersion);
        int levelAmount = GameData.getLevelAmount();
        int saveId = 0;
        for (int f = 0; f < levelAmount; f++)
        {
            SavedResult data = savedResults[f];
            int f2 = 0;
            for (; f2 < CAR_AMOUNT; f2++)
            {
                PlayerPrefs.SetFloat(getSaveLabel(saveId), data.times[f2]);
                saveId++;
                PlayerPrefs.SetInt(getSaveLabel(saveId), data.medals[f2]);
                saveId++;
            }
            f2 = 0;
            for (; f2 < TOP_AMOUNT; f2++)
            {
                PlayerPrefs.SetString(getSaveLabel(saveId), data.topNames[f2]);
                saveId++;
                PlayerPrefs.SetFloat(getSaveLabel(saveId), data.topTimes[f2]);
                saveId++;
                PlayerPrefs.SetInt(getSaveLabel(saveId), data.topCars[f2]);
                saveId++;
            }
        }
    }
    
    /// <summary>
    /// Missing keys fall back to time 0, medal code 3, an empty name and car 0, matching a new
    /// SavedResult.
    /// </summary>
    public static void load()
    {
        int storedVersion = PlayerPrefs.GetInt("SaveVersion", 0);
        if (storedVersion != saveVersion) return;
        int levelAmount = GameData.getLevelAmount();
        int saveId = 0;
        for (int f = 0; f < levelAmount; f++)
        {
            SavedResult data = savedResults[f];
            int f2 = 0;
            for (; f2 < CAR_AMOUNT; f2++)
            {
                data.times[f2] = PlayerPrefs.GetFloat(getSaveLabel(saveId), 0);
                saveId++;
                data.medals[f2] = PlayerPrefs.GetInt(getSaveLabel(saveId), 3);
                saveId++;
            }
            f2 = 0;
            for (; f2 < TOP_AMOUNT; f2++)
            {
                data.topNames[f2] = PlayerPrefs.GetString(getSaveLabel(saveId), String.Empty);
                saveId++;
                data.topTimes[f2] = PlayerPrefs.GetFloat(getSaveLabel(saveId), 0);
                saveId++;
                data.topCars[f2] = PlayerPrefs.GetInt(getSaveLabel(saveId), 0);
                saveId++;
            }
        }
    }
    
    /// <summary>
    /// Demo and full releases use separate key prefixes, so they never read each other's values.
    /// </summary>
    private static String getSaveLabel(int id)
    {
        if (GameData.isDemoRelease()) return "ds" + id;
        return "s" + id;
    }
}

/// <summary>
/// One level's saved results: time and medal per truck, and the Top 5 rows. Fresh values mean
/// "nothing yet".
/// </summary>
[System.Serializable]
public class SavedResult
{
    /// <summary>
    /// times and medals are indexed by car type, and the three top arrays by Top place; a time of 0
    /// marks an empty slot.
    /// </summary>
    public float[] times;
    public int[] medals;
    public String[] topNames;
    public float[] topTimes;
    public int[] topCars;

    public SavedResult()
    {
        times = new float[HighScores.CAR_AMOUNT];
        medals = new int[HighScores.CAR_AMOUNT];
        // Medal code 3 is "no medal", as HighScores.load uses for a missing key.
        for (int f = 0; f < HighScores.CAR_AMOUNT; f++)
        {
            medals[f] = 3;
        }
        topNames = new String[HighScores.TOP_AMOUNT];
        for (int f = 0; f < HighScores.TOP_AMOUNT; f++)
        {
            topNames[f] = String.Empty;
        }
        topTimes = new float[HighScores.TOP_AMOUNT];
        topCars = new int[HighScores.TOP_AMOUNT];
    }
}

/// <summary>
/// The Top 5 place of the last qualifying run, waiting for its name.
/// </summary>
[System.Serializable]
public class CurrentHighScore
{
    public int position;
    /// <summary>
    /// Cleared by setPendingHighScoreName, or by a run that does not place.
    /// </summary>
    public bool isPending;
    public int levelId;
}
