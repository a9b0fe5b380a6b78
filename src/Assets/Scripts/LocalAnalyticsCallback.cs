using System.Collections.Generic;

// Receives the analytics sessions read back from the local analytics server (StatisticsManager.GetLocalSessionsFromRemote).
public delegate void LocalAnalyticsCallback(List<StatisticsManager.AnalyticsData> sessions);
