/*
 * Describes a client for one ground-motion database: its identity, access method, URLs, protocol,
 * HTTP client, and reference and image lists. It also declares calls to authenticate with a user
 * name and password, search events by metadata filters, and download waveforms for one record as
 * motions in the given units.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace DeepSoilProject
{
    public interface IGroundMotionDatabaseClient
    {
        eGroundMotionDatabase Database { get; }
        eDatabaseAccessMethod AccessMethod { get; }
        string Name { get; }
        string Description { get; }
        string BaseURL { get; }
        string RegisterURL { get; }
        string HomeSiteURL { get; }
        string Protocol { get; }
        HttpClient httpClient { get; }
        List<KeyValuePair<string, string>> References { get; }
        List<KeyValuePair<string, string>> Images { get; }

        void UpdateAccessToken(string token);
        Task<string> AuthenticateAsync(string username, string password, CancellationToken cancellationToken = default);
        Task<IList<IMotion>> DownloadWaveform(MotionRequestInfo input, IProvideUnits unitProvider);
        /// <summary>
        /// onSearch is optional and defaults to null when no callback is wanted.
        /// </summary>
        Task<List<MotionRequestInfo>> SearchEvents(IMetadataFilters filters, Action? onSearch = null);
    }
}
