/*
 * Base for all web API repositories, combining an HttpClient with uniform error mapping. Each
 * request first calls the subclass's AddAuthenticationHeader, then sends JSON and deserializes the
 * reply. Non-success replies, timeouts, network failures and unreadable bodies are turned into
 * MobileAppsException subclasses. Unless a constructor asks for a plain client, requests go
 * through a handler that first makes sure a provisioning token is valid, renewing it if needed. It
 * then adds that token as a bearer header, or answers 401 itself without sending the request.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MobileApps.Common.Settings;
using MobileApps.Common.WebAPI.Exceptions;
using Newtonsoft.Json;

namespace MobileApps.Common.WebAPI
{
	public abstract partial class RepositoryBase
	{
		/// <summary>
		/// Created once per repository instance; its default headers persist across calls, which is
		/// why subclasses remove the X-App-User header before adding it.
		/// </summary>
		protected readonly HttpClient _httpClient;

		#region ApiTokenHttpClient Definition

		/// <summary>
		/// A http client implementation that supports API authentication and will
		/// hide this behind the base http client.
		/// </summary>
		private class ApiTokenHttpClient : HttpClient
		{
			/// <summary>
			/// Create an api token supporting http client
			/// </summary>
			public ApiTokenHttpClient()
				: base(new ApiTokenHttpHandler())
			{

			}

			/// <summary>
			/// Token handler
			/// </summary>
			private class ApiTokenHttpHandler : DelegatingHandler
			{
				public ApiTokenHttpHandler(HttpMessageHandler innerHandler = null)
				{
					// With no inner handler given, requests go to a standard HttpClientHandler.
					InnerHandler = innerHandler ?? new HttpClientHandler();
				}

				/// <summary>
				/// Aquires a token from the HSM
				/// </summary>
				/// <param name="requestUri"></param>
				/// <returns></returns>
				private async Task<bool> AquireTokenAsync( Uri requestUri )
				{
					// A token that is still valid is reused without contacting the server.
					if ( ProvisioningRepository.ValidToken != null )
					{
						return true;
					}

					// Uses a plain client, so renewing the token doesn't re-enter this handler. It
					// needs the stored endpoint and is limited to the key pinned by the last
					// provisioning.
					var provRepo = new ProvisioningRepository();
					if ( !string.IsNullOrWhiteSpace( ConnectivitySettings.SystemTID ) )
					{
						try
						{
							var result = await provRepo.RequestDeviceProvisioning( ConnectivitySettings.SystemTID, ConnectivitySettings.SystemName );
							return result.Success;
						}
						catch ( Exception )
						{
							// Any exception during renewal is treated as having no token.
							return false;
						}
					}
					return false;
				}

				protected override async Task<HttpResponseMessage> SendAsync( HttpRequestMessage request,
					System.Threading.CancellationToken cancellationToken )
				{
					if ( !await AquireTokenAsync( request.RequestUri ) )
					{
						// The synthesized 401 never reaches the network; the caller turns it into
						// a ServerErrorException with code 10401.
						return new HttpResponseMessage( HttpStatusCode.Unauthorized );
					}

					// Reads the token again after acquisition, so a freshly renewed token is sent.
					request.Headers.Authorization = new AuthenticationHeaderValue( "Bearer", ProvisioningRepository.ValidToken );

					return await base.SendAsync( request, cancellationToken ).ConfigureAwait( false );
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Repo
	/// </summary>
	public abstract partial class RepositoryBase
	{
		/// <summary>
		/// TypeNameHandling.None makes Json.NET ignore $type hints in server JSON.
		/// </summary>
		private static JsonSerializerSettings _serializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };


		protected RepositoryBase(Uri baseAddress, bool useNoTokenHttpClient = false)
		{
			// Passing true selects a client without the bearer token handler, as used for
			// provisioning and login-free endpoints.
			if(useNoTokenHttpClient)
			{
				// The body limit is 10,485,760 bytes and the request timeout 30 seconds.
				_httpClient = new HttpClient
				{
					MaxResponseContentBufferSize = 1024 * 1024 * 10, //10MB
					Timeout = TimeSpan.FromSeconds(30)
				};
			}
			else
			{
				_httpClient = new ApiTokenHttpClient
				{
					MaxResponseContentBufferSize = 1024 * 1024 * 10, //10MB
					Timeout = TimeSpan.FromSeconds(30)
				};
			}
			_httpClient.BaseAddress = baseAddress;
		}

		protected async Task<T> GetAsync<T>(string requestUri)
		{
			try
			{
				// Called before every request so the subclass can refresh its headers on the
				// shared client.
				AddAuthenticationHeader();
				var response = await _httpClient.GetAsync(requestUri);

				if(response.IsSuccessStatusCode)
				{
					var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

					try
					{
						// A JSON body of "null" yields default(T), such as null for reference
						// types.
						var result = JsonConvert.DeserializeObject<T>(jsonString, _serializerSettings);
						return result;
					}
					catch ( Exception ex )
					{
						// Thrown inside the outer try but not caught by its handlers below, so it
						// reaches the caller as is.
						throw new DecodeServerResponseException( ex );
					}
				}
				else
				{
					// Any non-2xx status, including the handler's own 401, ends up here.
					throw new ServerErrorException(response);
				}
			}
			catch(TaskCanceledException)
			{
				// HttpClient signals its timeout as a cancellation, so a request taking over 30
				// seconds is reported as SendFailure.
				throw new NoConnectionException(WebExceptionStatus.SendFailure);
			}
			catch (HttpRequestException e)
			{
				// Keeps the platform's network status when one is available; otherwise the status
				// becomes UnknownError.
				if(e.InnerException is WebException webE)
				{
					throw new NoConnectionException(webE.Status);
				}
				else
				{
					throw new NoConnectionException();
				}
			}
			catch(MobileAppsException)
			{
				// Lets this library's own exceptions pass unchanged; exceptions of any other type
				// also propagate unwrapped.
				throw;
			}
		}

		protected async Task<bool> GetAsync(string requestUri)
		{
			try
			{
				AddAuthenticationHeader();
				var response = await _httpClient.GetAsync(requestUri);

				if (response.IsSuccessStatusCode)
				{
					var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					// The body is read but ignored; any 2xx status counts as success, and every
					// failure throws rather than returning false.
					return true;
				}
				else
				{
					throw new ServerErrorException(response);
				}
			}
			catch (TaskCanceledException)
			{
				throw new NoConnectionException(WebExceptionStatus.SendFailure);
			}
			catch (HttpRequestException e)
			{
				if (e.InnerException is WebException webE)
				{
					throw new NoConnectionException(webE.Status);
				}
				else
				{
					throw new NoConnectionException();
				}
			}
			catch (MobileAppsException)
			{
				throw;
			}
		}

		protected async Task<T> PostAsync<T>(string requestUri, object data)
		{
			try
			{
				// Serialized with Json.NET's default settings rather than _serializerSettings.
				var serialObject = JsonConvert.SerializeObject(data);
				AddAuthenticationHeader();
				// The header is set before the first await, so it runs on the caller's context.
				var response = await _httpClient.PostAsync(requestUri, new StringContent(serialObject, Encoding.UTF8, "application/json")).ConfigureAwait(false);
				if (response.IsSuccessStatusCode)
				{
					var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					try
					{
						var result = JsonConvert.DeserializeObject<T>(jsonString, _serializerSettings);
						return result;
					}
					catch (Exception ex)
					{
						throw new DecodeServerResponseException(ex);
					}
				}
				else
				{
					throw new ServerErrorException(response);
				}
			}
			catch (TaskCanceledException)
			{
				throw new NoConnectionException(WebExceptionStatus.SendFailure);
			}
			catch (HttpRequestException e)
			{
				if (e.InnerException is WebException webE)
				{
					throw new NoConnectionException(webE.Status);
				}
				else
				{
					throw new NoConnectionException();
				}
			}
			catch (MobileAppsException)
			{
				throw;
			}
		}

		protected async Task<bool> PostAsync(string requestUri, object data)
		{
			try
			{
				var serialObject = JsonConvert.SerializeObject(data);
				AddAuthenticationHeader();
				// Same mapping as PostAsync<T>, minus decoding; the result is true on 2xx and an
				// exception otherwise.
				var response = await _httpClient.PostAsync(requestUri, new StringContent(serialObject, Encoding.UTF8, "application/json"));
				if (response.IsSuccessStatusCode)
				{
					var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					return true;
				}
				else
				{
					throw new ServerErrorException(response);
				}
			}
			catch (TaskCanceledException)
			{
				throw new NoConnectionException(WebExceptionStatus.SendFailure);
			}
			catch (HttpRequestException e)
			{
				if (e.InnerException is WebException webE)
				{
					throw new NoConnectionException(webE.Status);
				}
				else
				{
					throw new NoConnectionException();
				}
			}
			catch (MobileAppsException)
			{
				throw;
			}
		}

		/// <summary>
		/// Runs before each request in all four methods; an empty implementation sends no
		/// credential header.
		/// </summary>
		protected abstract void AddAuthenticationHeader();
	}
}
